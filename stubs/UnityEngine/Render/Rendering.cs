// Stands in for the UnityEngine.Rendering namespace, which src/ imports but does not use; it holds one real Unity enum.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
