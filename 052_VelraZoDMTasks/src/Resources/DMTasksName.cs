namespace VelraZo.DMTasks
{
    // The files inside namespace VelraZo.DMTasks name the string resources "DMTasks.X"; within that
    // namespace "DMTasks" would otherwise bind to the namespace itself.
    internal class DMTasks : Resources.DMTasks
    {
    }
}
