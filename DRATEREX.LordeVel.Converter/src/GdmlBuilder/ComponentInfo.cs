using System.Collections.Generic;
using System.Numerics;

namespace DRATEREX.GdmlBuilder.Assembly
{
    /// <summary>
    /// One component of a tool assembly: its solid, where it is clamped, and the frames its children are mounted on.
    /// </summary>
    public class ComponentInfo
    {
        private readonly List<ComponentInfo> _children = new List<ComponentInfo>();
        private ComponentInfo _parent;

        /// <summary>
        /// childFrames is stored as given. Parent starts null and Children starts empty.
        /// </summary>
        public ComponentInfo(int id, string name, string uniqueId, int? hand, Matrix4x4 placement, List<Matrix4x4> childFrames)
        {
            Id = id;
            Name = name;
            UniqueId = uniqueId;
            Hand = hand;
            Placement = placement;
            ChildFrames = childFrames;
        }

        public int Id { get; }

        public string Name { get; }

        public string UniqueId { get; }

        public int? Hand { get; }

        public bool IsNcdSpecialType { get; set; }

        /// <summary>
        /// The solid as a triangle mesh, three corners a triangle; null for a cylinder.
        /// </summary>
        public IReadOnlyList<Vector3> Triangles { get; set; }

        /// <summary>
        /// The solid as a cylinder along -Z from the component's origin, when it has no triangles.
        /// </summary>
        public double CylinderDiameter { get; set; }

        public double CylinderLength { get; set; }

        /// <summary>
        /// Where the component sits in the frame it is mounted on.
        /// </summary>
        public Matrix4x4 Placement { get; }

        /// <summary>
        /// The frames the children are mounted on, in the order the children come; the last serves the rest.
        /// </summary>
        public List<Matrix4x4> ChildFrames { get; }

        /// <summary>
        /// This is a read-only view; only the Parent setter changes it.
        /// </summary>
        public IReadOnlyList<ComponentInfo> Children => _children;

        public ComponentInfo Parent
        {
            get => _parent;
            // Setting Parent moves the component: it leaves the old parent's Children and is added
            // at the end of the new one's, so both sides stay in step. Null detaches it. Setting
            // the same parent again moves the component to the end.
            set
            {
                _parent?._children.Remove(this);
                _parent = value;
                _parent?._children.Add(this);
            }
        }
    }
}
