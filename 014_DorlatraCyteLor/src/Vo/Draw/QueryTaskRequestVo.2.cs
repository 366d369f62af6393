/*
 * Request to query one draw task by taskId, with the inherited token.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Draw
{
    public class QueryTaskRequestVo : WithTokenRequestVo
    {
        [JsonProperty("taskId")]
        public string TaskId { get; set; }

        public QueryTaskRequestVo(string token, string taskId) : base(token)
        {
            TaskId = taskId;
        }
    }
}
