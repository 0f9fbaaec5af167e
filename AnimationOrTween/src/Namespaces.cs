// Sibling namespaces that some files name in using lines; nothing of theirs is used here.
namespace Svr { }
namespace Hotfix { }
namespace DataTool { }
namespace DorbeRel { }
