// A plain stand-in for DOTween, which no package registry serves. src/ names only its namespace and
// calls none of it, so the namespace alone stands here.
namespace DG.Tweening { }
