// Stand-in for the Windows Phone 8 runtime: the namespaces that the app names only in a using.
// They hold no type, so WindowsPhone.targets compiles this file into the app itself.
namespace System.Windows.Documents { }
namespace System.Windows.Media.Animation { }
namespace System.Windows.Controls.Primitives { }
