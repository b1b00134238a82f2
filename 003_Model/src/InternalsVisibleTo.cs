using System.Runtime.CompilerServices;

// The replacement backend (stubs/Server) reads the fields of the API messages, as the real backend's codecs did.
[assembly: InternalsVisibleTo("Server")]
