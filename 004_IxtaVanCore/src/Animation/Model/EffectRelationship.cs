/*
 * Links a text description, which XML serialization keeps, to an effect, which serialization
 * skips.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxtaVan.Core.Animation.Model
{
	public class EffectRelationship
	{
        /// <summary>
        /// 关系描述
        /// </summary>
		public string Description { get; set; }
		[XmlIgnore]
		EffectInformation _effectInformation;

		[XmlIgnore]
		public EffectInformation EffectInformation { get { return _effectInformation; } private set { _effectInformation = value; } }

		/// <summary>
		/// Assigns the given effect to the private field of the given relationship.
		/// </summary>
		public static void LoadEffectRelationShip(EffectRelationship effectRelationship, EffectInformation effectInformation)
		{
			effectRelationship._effectInformation = effectInformation;
			return;
		}

		public EffectRelationship()
		{

		}
	}

    /// <summary>
    /// A list of relationships that adds no members of its own.
    /// </summary>
    public class EffectRelationships : List<EffectRelationship>
    {
        public EffectRelationships() : base()
        {

        }
    }

}
