/*
 * Callback interface that receives a MeshAnimator on each frame, on play and on stop.
 */
using MelvoRo;

namespace IxneTro 
{
	public interface IMeshAnimatorDelegate 
	{
		void OnMeshAnimatorFrame(MeshAnimator animator);
		void OnMeshAnimatorPlay(MeshAnimator animator);
		void OnMeshAnimatorStop(MeshAnimator animator);
	}
}
