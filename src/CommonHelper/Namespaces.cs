// Namespaces that source files import but take nothing from; declared here so the imports resolve.
namespace CommonHelper.ErrorFix { }
namespace CommonHelper.Log { }
