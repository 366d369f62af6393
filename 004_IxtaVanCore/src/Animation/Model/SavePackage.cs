/*
 * Defines the XML layout of a saved effect library, a table of groups and a table of effects,
 * together with the namespace and file extension used for such packages.
 */
using System.Collections.Generic;
using StorageModel = IxtaVan.Core.Animation.Model.Storage;
using IxtaVan.Core.Animation.Model.Storage;
using System.Xml.Serialization;

namespace IxtaVan.Core.Animation.Model
{
	public class SavePackage
	{
		public const string SavePackageNameSpace = "https://ixtavan.savepackage";
		public const string SavePackageExtension = ".anyi";

		[XmlArray]
		public List<StorageModel.Group> GroupTable = new List<StorageModel.Group>();

		[XmlArray]
		public List<StorageModel.Effect> EffectTable = new List<StorageModel.Effect>();

		public SavePackage()
		{

		}

		/// <summary>
		/// Chains to the parameterless constructor, so the new package starts with both tables
		/// empty.
		/// </summary>
		public SavePackage(SavePackage savePackage) : this()
		{

		}
	}
}
