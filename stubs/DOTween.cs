// Stand-in for the DOTween tweening library: the controller names DG.Tweening in a using and calls
// nothing of it, so the namespace is all that is here.
namespace DG.Tweening { }
