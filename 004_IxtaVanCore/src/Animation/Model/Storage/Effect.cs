/*
 * Plain storage record for one saved effect: string identifiers, name, description, native type,
 * color and the recorded EffectInformation.
 */
using System;

namespace IxtaVan.Core.Animation.Model.Storage
{
	public class Effect
	{
		public string ID { get; set; }

		public string GroupID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public NativeAnimType Type { get; set; }

		public Color Color { get; set; }

		public EffectInformation EffectInformation { get; set; }
	}
}
