// Stand-in for DOTween (a tweening asset): its namespace is imported by the scenes and nothing of it is called.
namespace DG.Tweening {}
