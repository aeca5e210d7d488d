/*
 * Two property attributes: one stores a method name string, and the other carries no data.
 */
namespace UnityEngine.PostProcessing
{
    public sealed class TrackballAttribute : PropertyAttribute
    {
        public readonly string method;

        public TrackballAttribute(string method)
        {
            this.method = method;
        }
    }

    public sealed class TrackballGroupAttribute : PropertyAttribute
    { }
}
