/*
 * Three colors and four direction-specific swipe prompt strings; as a struct, the whole set is
 * copied on every assignment.
 */
using UnityEngine;

namespace LocalyticsUnity
{
    public struct SwipeGateProperties
    {
        public Color TextColor;
        public Color ContainerColor;
        public Color BackgroundColor;
        public string SwipeUpText;
        public string SwipeDownText;
        public string SwipeLeftText;
        public string SwipeRightText;
    }
}
