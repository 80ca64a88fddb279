/*
 * Pool of Cupcake components, with all its behaviour taken from the generic base pool.
 */
using UnityEngine;

namespace Robots.Cupcake
{
    public class CupcakePool : TalveLio.AbstractComponentPool<Cupcake>
    {
    }
}
