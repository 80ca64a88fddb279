/*
 * Music spot transition; behaves exactly as DefaultSpotTransition does.
 */
using UnityEngine;

namespace Robots.Core
{
	public class MusicSpotTransition : DefaultSpotTransition 
	{

	}
}
