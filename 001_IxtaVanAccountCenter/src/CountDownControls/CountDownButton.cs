/*
 * Defines a Button subclass, usable only inside its own assembly, with two bindable settings.
 * CountDownTime sets how long the button stays frozen and is 30 seconds unless set.
 * IsCountDownMode says whether a countdown is on, and the property metadata routes every change of
 * it to OnIsCountDownModeChanged. Each instance owns a DispatcherTimer whose ticks go to
 * OnTimerTick.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows;

namespace CountDownControls
{
    class CountDownButton : Button
    {
        /// <summary>
        /// The DependencyProperty CountDownTime.
        /// </summary>
        public static readonly DependencyProperty CountDownTimeProperty = DependencyProperty.Register("CountDownTime", typeof(TimeSpan), typeof(CountDownButton), new PropertyMetadata(TimeSpan.FromSeconds(30)));
        /// <summary>
        /// Get or set the amount of time this control is frozen for.
        /// </summary>
        /// <returns>The amount of time this control is frozen for.</returns>
        public TimeSpan CountDownTime
        {
            // These wrappers only forward to GetValue and SetValue. XAML and bindings bypass them,
            // so logic added here would not run for bound values.
            get { return (TimeSpan)GetValue(CountDownTimeProperty); }
            set
            {
                SetValue(CountDownTimeProperty, value);
            }
        }

        /// <summary>
        /// The IsCountDownMode DependencyProperty.
        /// </summary>
        /// <remarks>Changing the value of the IsCountDownMode Property will call the 
        /// OnIsCountDownModeChanged static method.</remarks>
        public static readonly DependencyProperty IsCountDownModeProperty = DependencyProperty.Register("IsCountDownMode", typeof(bool), typeof(CountDownButton), new PropertyMetadata(false, new PropertyChangedCallback(OnIsCountDownModeChanged)));
        /// <summary>
        /// Gets or sets a value indicating if this control is in Count Down Mode.
        /// </summary>
        /// <value>A value indicating if this control is in Count Down Mode.</value>
        /// <returns>A value indicating if this control is in Count Down Mode.</returns>
        public bool IsCountDownMode
        {
            get { return (bool)GetValue(IsCountDownModeProperty); }
            set
            {
                SetValue(IsCountDownModeProperty, value); 
            }
        }



        DispatcherTimer countDownTimer;
        DateTime countDownStartTime;

        public CountDownButton():base()
        {          
            // The timer starts out stopped with a zero Interval. It is tied to the dispatcher of
            // the thread that constructs the button, so its ticks run on that UI thread.
            this.countDownTimer = new DispatcherTimer();
            this.countDownTimer.Tick += new EventHandler(OnTimerTick);
        }

        /// <summary>
        /// This method runs on the Timer.Tick event.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This method runs on changes to the DependencyProperty, "IsCountDownMode".
        /// </summary>
        private static void OnIsCountDownModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {//当Iscountdownmode属性发生变化的时候会调用
 
        }
     
    }
}
