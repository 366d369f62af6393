/*
 * Queries an image-generation task by its task id, sending it as taskId together with the token.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Draw
{
    public class QueryTaskRequestVo : WithTokenRequestVo
    {
        public QueryTaskRequestVo(string token, string taskId) :
            base(token)
        {
            this.TaskId = taskId;
        }

        [JsonProperty("taskId")] public string TaskId { get; set; }
    }
}
