using System.Runtime.CompilerServices;

// The tests reach the document operations beyond the impersonation (IDVAUpdate, DVImpersonator).
[assembly: InternalsVisibleTo("DocuVaultServices.Tests")]
