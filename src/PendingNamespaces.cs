// The ad stand-in's namespace, which CloudLoaderScreen names with a using and no call, until the ad stand-in comes.
namespace UnityEngine.Advertisements { }
