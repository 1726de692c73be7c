using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("dmUses.Tests")]
