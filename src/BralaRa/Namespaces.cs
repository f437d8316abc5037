// Namespaces that source files import but take nothing from; declared here so the imports resolve.
namespace BralaRa.DBAccess { }
namespace BralaRa.NetHelper { }
namespace RalreRio.Win32.Enums { }
namespace RalreRio.Win32.Message { }
