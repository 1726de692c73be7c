namespace Sage.AOF.Client.ListProviderFactory
{
    /// <summary>
    /// The values a list provider factory is given to build a list provider.
    /// </summary>
    public interface IListProviderFactoryParams
    {
        string ViewName { get; }

        int SectionNumber { get; }
    }

    /// <summary>
    /// Marks parameters that older list provider factories accept.
    /// </summary>
    public interface IListProviderFactoryLegacyParams
    {
    }
}
