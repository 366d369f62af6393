using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Draw
{
    /// <summary>
    /// Request to run an action, named by customId, on an earlier task named by taskId.
    /// </summary>
    public class SubmitActionRequestVo : WithTokenRequestVo
    {
        [JsonProperty("customId")]
        public string CustomId { get; set; }
        /// <summary>
        /// 功能来自哪个Task
        /// </summary>
        [JsonProperty("taskId")]
        public string TaskId { get; set; }
        [JsonProperty("isFirst")]
        public bool IsFirst { get; set; }

        /// <summary>
        /// IsFirst stays false here; as a bool it is still serialized, as false in JSON or
        /// isFirst=False in a query string.
        /// </summary>
        public SubmitActionRequestVo(string token, string customId, string taskId) : base(token)
        {
            CustomId = customId;
            TaskId = taskId;
        }
        public SubmitActionRequestVo(string token, string customId, string taskId, bool isFirst) : base(token)
        {
            CustomId = customId;
            TaskId = taskId;
            IsFirst = isFirst;
        }
    }
}
