/*
 * Submits an action on an existing image-generation task, named by a task id and a custom id.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Draw
{
    public class SubmitActionRequestVo : WithTokenRequestVo
    {
        /// <param name="customId">自定义的ID标识</param>
        public SubmitActionRequestVo(string token, string customId, string taskId) :
            base(token)
        {
            this.CustomId = customId;
            this.TaskId = taskId;
        }

        /// <summary>
        /// This overload also sets IsFirst. The three-argument overload leaves it at its default of
        /// false.
        /// </summary>
        public SubmitActionRequestVo(string token, string customId, string taskId, bool isFirst) :
            base(token)
        {
            this.CustomId = customId;
            this.TaskId = taskId;
            this.IsFirst = isFirst;
        }

        /// <summary>
        /// 自定义的ID标识
        /// </summary>
        [JsonProperty("customId")]
        public string CustomId { get; set; }

        [JsonProperty("taskId")] public string TaskId { get; set; }

        /// <summary>
        /// Defaults to false, so requests built without the flag still carry isFirst set to false.
        /// </summary>
        [JsonProperty("isFirst")]
        public bool IsFirst { get; set; } = false;
    }
}
