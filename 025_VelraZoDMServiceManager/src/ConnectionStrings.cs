namespace VelraZo.DMServiceManager
{
	/// <summary>
	/// ConnectionStrings, constant db connection formats.
	/// </summary>
	public sealed class ConnectionStrings 
    {
        /// <summary>
        /// Composite format: {0} is the database path, {1} the user id and {2} the password, filled
        /// by String.Format.
        /// </summary>
        public const string Accounting = @"provider=Accounting Data;dbq={0};uid={1};pwd={2};rls=true;";
        public const string System = @"provider=System;dbq=local;";
    }
}
