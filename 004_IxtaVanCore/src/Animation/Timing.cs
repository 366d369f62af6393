/*
 * Holds an effect's playback timing settings, serialized as XML attributes whose names are fixed
 * by the attribute strings. Renaming a property therefore keeps stored data readable, but changing
 * one of the strings does not.
 */
using System.Xml.Serialization;

namespace IxtaVan.Core.Animation
{
    public class Timing
    {
        /// <summary>
        /// An attribute missing from stored XML leaves its property at the default value, 0 or
        /// false.
        /// </summary>
        [XmlAttribute("speed")]
        public float Speed { get; set; }

        [XmlAttribute("rewind")]
        public bool Rewind { get; set; }

        [XmlAttribute("duration")]
        public float Duration { get; set; }

        [XmlAttribute("delay")]
        public float Delay { get; set; }

        [XmlAttribute("repeat")]
        public int Repeat { get; set; }

        [XmlAttribute("smoothStart")]
        public int SmoothStart { get; set; }

        [XmlAttribute("smoothEnd")]
        public int SmoothEnd { get; set; }

        [XmlAttribute("bounceEnd")]
        public int BounceEnd { get; set; }

        [XmlAttribute("accelerate")]
        public float Accelerate { get; set; }

        [XmlAttribute("decelerate")]
        public float Decelerate { get; set; }

        [XmlAttribute("bounceEndIntensity")]
        public float BounceEndIntensity { get; set; }

        [XmlAttribute("autoReverse")]
        public int AutoReverse { get; set; }
    }
}
