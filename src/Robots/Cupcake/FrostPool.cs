/*
 * Pool of Frost components, with all behavior inherited from AbstractComponentPool<Frost>.
 */
using UnityEngine;
using TalveLio;

namespace Robots.Cupcake
{
    public class FrostPool : AbstractComponentPool<Frost>
    {
        
    }
}
