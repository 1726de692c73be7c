using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BusinessCRE.Tests")]
