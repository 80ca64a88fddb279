/*
 * Declares a spot transition that adds nothing to DefaultSpotTransition and keeps all of its
 * behaviour.
 */
using UnityEngine;
using Robots.Core;

namespace Robots.Core 
{
	public class CupcakeSpotTransition : DefaultSpotTransition
	{
	}
}
