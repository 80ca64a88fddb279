/*
 * Pins this object toward a screen corner or edge at start, using the screen aspect and a fixed
 * half-height of 3.2 units.
 */
using UnityEngine;

namespace Robots.Core
{
    public class SpotAlign : MonoBehaviour
    {
        [SerializeField] SpotAlignHorizontal m_Horizontal;
        [SerializeField] SpotAlignVertical m_Vertical;

        void Reset()
        {
            m_Horizontal = SpotAlignHorizontal.Right;
            m_Vertical = SpotAlignVertical.Top;
        }

        void Start()
        {
            float aspect = (float)Screen.width / (float)Screen.height;
            float halfScreenHeight = 3.2f;
            Vector2 halfScreenSize = new Vector2( ( halfScreenHeight ) * aspect, halfScreenHeight );
            Vector2 margin = new Vector2( 0.5f, 0.5f );

            // Each axis takes half the screen size minus a 0.5 margin, times the enum's integer
            // value. Example: on 16:9 the half width is about 5.69, so a value of 1 gives x of
            // about 5.19.
            transform.localPosition = new Vector2( halfScreenSize.x * (int)m_Horizontal - margin.x * (int)m_Horizontal, halfScreenSize.y * (int)m_Vertical - margin.y * (int)m_Vertical );
        }
    }
}
