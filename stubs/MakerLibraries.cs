// Stand-in: the maker's libraries DataReports and LorsaRix.Common. The program's files name these
// namespaces in using directives but use none of their members, so they are declared empty here.
namespace DataReports { }
namespace DataReports.EventTypes { }
namespace LorsaRix.Common { }
namespace LorsaRix.Common.GuiTools { }
namespace LorsaRix.Common.Tools { }
namespace LorsaRix.Common.Clipboard { }
namespace LorsaRix.Common.Images { }
namespace LorsaRix.Common.Zip { }
