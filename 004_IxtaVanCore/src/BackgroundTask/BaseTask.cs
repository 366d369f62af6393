/*
 * Runs a subclass's ThreadMainBody on a dedicated STA thread that can be stopped and restarted,
 * and keeps a PresURL for it. Cancellation is cooperative: Cancel only signals the token source,
 * so StopThread's wait ends once ThreadMainBody returns. Restart waits for StopThread, makes a
 * fresh token source and starts a new thread. The constructor leaves the token already cancelled,
 * so IsCancelled is true until Restart runs.
 */
using IxtaVan.Core.Model;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaVan.Core.BackgroundTask
{
    public class BaseTask
    {
        protected CancellationTokenSource _cancellationTokenSource;
        protected Thread _thread;
        protected PresURL _presURL;

        public BaseTask(PresURL presURL)
        {
            CreateCancellationTokenSource();
            _presURL = presURL;
            _cancellationTokenSource.Cancel();
        }

        public virtual void ThreadMainBody()
        {

        }

        public async Task StopThread()
        {
            // Polling runs on a pool thread so the caller is not blocked, checking every 100 ms
            // until the thread is Stopped or Aborted.
            await Task.Run(() =>
            {
                if (_thread != null)
                {
                    Cancel();
                    ThreadState state;
                    do
                    {
                        System.Threading.Thread.Sleep(100);
                        state = _thread.ThreadState;
                        // ThreadState is a flags value, so combined states such as Background with
                        // WaitSleepJoin match no case and the loop keeps waiting.
                        switch (state)
                        {
                            case ThreadState.Running:
                                Cancel();
                                break;
                            case ThreadState.Background:
                                Cancel();
                                break;
                            case ThreadState.Unstarted:
                                // An unstarted thread is started so it runs with the cancelled
                                // token and can reach Stopped.
                                _thread.Start();
                                break;
                            case ThreadState.Suspended:
                                _thread.Resume();
                                break;
                            case ThreadState.Aborted:
                                Cancel();
                                break;
                            case ThreadState.Stopped:
                                break;
                        }
                    } while (state != ThreadState.Stopped && state != ThreadState.Aborted);
                }
            });
        }

        public async Task Restart()
        {
            await StopThread();
            // A cancelled CancellationTokenSource cannot be reset, so a new one replaces it and
            // the old one is disposed.
            CreateCancellationTokenSource();
            _thread = new Thread(ThreadMainBody);
            // STA lets the thread body use WPF and apartment-bound COM objects.
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
        }

        public void Cancel()
        {
            if (_cancellationTokenSource == null)
            {
                _cancellationTokenSource = new CancellationTokenSource();
            }
            _cancellationTokenSource.Cancel();
        }

        public void CreateCancellationTokenSource()
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Dispose();
            }
            _cancellationTokenSource = new CancellationTokenSource();
        }

        public bool IsCancelled()
        {
            // Having no source at all counts as cancelled.
            if (_cancellationTokenSource == null)
            {
                return true;
            }
            else
            {
                return _cancellationTokenSource.IsCancellationRequested;
            }




        }
    }
}
