// Stand-in for DOTween (DG.Tweening), the tweening library. So far only its namespace is needed
// (StarProgressController has the using and no call): the callback type the tweens take. The
// tweens themselves come with the code that calls them.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
