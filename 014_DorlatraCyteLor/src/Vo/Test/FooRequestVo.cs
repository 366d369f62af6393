/*
 * Sample request that adds an integer id and a name to the inherited token. Its serialized body
 * holds only id and name.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.Test;
public class FooRequestVo : WithTokenRequestVo
{
    private int _id;
    private string _name;

    [JsonProperty("id")]
    public int Id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    [JsonProperty("name")]
    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }
   

    /// <summary>
    /// Arguments are token, id and name. The token goes to the base constructor before Id and Name
    /// are assigned.
    /// </summary>
    public FooRequestVo(string token, int id, string name)
        : base(token)
    {
        Name = name;
        Id = id;
        Name = name;
    }
}
