/*
 * Adds nothing to SequenceItem, so only the base sound and the BlockingTime wait apply.
 */
using UnityEngine;

namespace Robots.Utils
{
    public class DelayingSequenceItem : SequenceItem
    {
    }
}
