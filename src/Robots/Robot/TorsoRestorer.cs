/*
 * Springs the torso back toward its anchor on every update. One pull drags the anchor socket
 * toward the anchor, a second pulls it toward a point at the natural length along the torso's up
 * axis, and damping then bleeds off velocity.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class TorsoRestorer : TorsoController
    {
        [SerializeField][Range(0f, 1f)] public float Strength;
        [SerializeField][Range(0f, 1f)] public float Damping;
        [Range(0f, 1f)][SerializeField] public float AddedLinearStiffness;

        public override void ApplyUpdate()
        {
            // Both pulls use the mover's linear scale: force equals strength times the gap, so a
            // larger offset gives a proportionally stronger restoring push.
            Mover.Pull(Torso.AnchorSocket.Position, Torso.Anchor.Position, Strength);
            Mover.Pull(Torso.AnchorSocket.Position, CalculateLinearAnchor(), AddedLinearStiffness);
            Mover.ApplyDamping(Damping);
        }

        void Start()
        {
            // The anchor and its rest position start where the socket is, so the first update sees
            // no offset and applies no spring force.
            Torso.Anchor.Position = Torso.AnchorSocket.Position;
            Torso.Anchor.RestPosition = Torso.AnchorSocket.Position;
        }

        Vector2 CalculateLinearAnchor()
        {
            return Torso.Position + Torso.NaturalLength * (Vector2)Torso.Transform.TransformDirection(Vector2.up);
        }
    }
}
