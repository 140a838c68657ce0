// Namespaces CloudLoaderScreen names with a using and no call: the billing and ad stand-ins, until they come.
namespace BRILATIA.Iap { }
namespace UnityEngine.Advertisements { }
