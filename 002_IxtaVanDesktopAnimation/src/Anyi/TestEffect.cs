/*
 * A minimal effect typed Test and named "Test".
 */
using System;
using System.Xml.Serialization;


namespace IxtaVan.Desktop.Animation.Anyi
{
    public class TestEffect : AnyiEffectBase
    {
        public TestEffect() : base()
        {
            this.Type = AnyiEffectType.Test;
            this.Name = "Test";
        }
    }
}
