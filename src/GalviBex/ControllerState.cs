/*
 * Controller states: Unknown, Started, then four scene appear and disappear phases.
 */
namespace GalviBex 
{
	public enum ControllerState 
	{
		Unknown = 0,
		Started = 1,
		SceneWillAppear = 2,
		SceneDidAppear = 3,
		SceneWillDisappear = 4,
		SceneDidDisappear = 5
	}
}
