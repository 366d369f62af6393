/*
 * Test request carrying an id and a name with the inherited token.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Test
{
    public class FooRequestVo : WithTokenRequestVo
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }

        public FooRequestVo(string token, int id, string name) : base(token)
        {
            Name = name;
            Id = id;
            Name = name;
        }
    }
}
