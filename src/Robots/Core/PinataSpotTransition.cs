/*
 * Declares a pinata spot transition that adds nothing to DefaultSpotTransition.
 */
using UnityEngine;

namespace Robots.Core
{
    public class PinataSpotTransition : DefaultSpotTransition
    {

    }
}
