using UnityEngine;

namespace TalveLio
{
    /// <summary>
    /// An object drawn in a <see cref="DepthGroup"/>; the group sets DepthGroup as it adds and
    /// removes the element.
    /// </summary>
    public interface IDepthGroupElement
    {
        DepthGroup DepthGroup { get; set; }
        Transform Transform { get; }
    }
}
