/*
 * The timeline's debounced invoker (TorriTro.TimeAxis.DelayMessageInvoker) in the forms the add-in
 * ribbon and the component gallery call: Start() and Start(sender) stamp the current time.
 */
using System;

namespace IxtaVan.Theme.Utils
{
    public class DelayMessageInvoker : TorriTro.TimeAxis.DelayMessageInvoker
    {
        public DelayMessageInvoker(TimeSpan delayTime)
            : base(delayTime)
        {
        }

        public void Start()
        {
            Start(DateTime.Now, null);
        }

        public void Start(object sender)
        {
            Start(DateTime.Now, sender);
        }
    }
}
