/*
 * Base for spin input controls, keeping a numeric value either in a private field or in a
 * DataContext property found by name through reflection. IsUseBind, a non-null DataContext and
 * PropertyPath together select the DataContext route; otherwise the field aj is used. Reading
 * converts a double, float, int or TimeSpan property to double, with TimeSpan read as seconds.
 * Writing clamps the value to MinValue and MaxValue and then converts it back. Derived controls
 * call the protected raise methods to signal value changes, drag and edit completion, and lazy
 * updates, and may override OnSetValue.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Theme.Controls.SpinControl
{
	public class BaseSpinControl : Control
	{
		/// <summary>
		/// Holds the value whenever the DataContext route isn't in use; it is not updated when the
		/// value goes to the DataContext.
		/// </summary>
		protected double aj;

		public static readonly DependencyProperty PropertyPathProperty =
			DependencyProperty.Register("PropertyPath", typeof(string), typeof(BaseSpinControl), new PropertyMetadata(string.Empty));
		public string PropertyPath
		{
			get { return (string)GetValue(PropertyPathProperty); }
			set { SetValue(PropertyPathProperty, value); }
		}

		public static readonly DependencyProperty DeltaFactorProperty =
			DependencyProperty.Register("DeltaFactor", typeof(double), typeof(BaseSpinControl), new PropertyMetadata(0.001));
		public double DeltaFactor
		{
			get { return (double)GetValue(DeltaFactorProperty); }
			set { SetValue(DeltaFactorProperty, value); }
		}

		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(double), typeof(BaseSpinControl), new PropertyMetadata(0.0));
		public double Value
		{
			get { return (double)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public static readonly DependencyProperty SpinValueTypeProperty =
			DependencyProperty.Register("SpinValueType", typeof(SpinValueEnum), typeof(BaseSpinControl), new PropertyMetadata(SpinValueEnum.Number));
		public SpinValueEnum SpinValueType
		{
			get { return (SpinValueEnum)GetValue(SpinValueTypeProperty); }
			set { SetValue(SpinValueTypeProperty, value); }
		}

		public static readonly DependencyProperty DragingUpdateProperty =
			DependencyProperty.Register("DragingUpdate", typeof(bool), typeof(BaseSpinControl), new PropertyMetadata(false));
		public bool DragingUpdate
		{
			get { return (bool)GetValue(DragingUpdateProperty); }
			set { SetValue(DragingUpdateProperty, value); }
		}

		/// <summary>
		/// Defaults to the full double range, so clamping changes nothing until limits are set.
		/// </summary>
		public static readonly DependencyProperty MinValueProperty =
			DependencyProperty.Register("MinValue", typeof(double), typeof(BaseSpinControl), new PropertyMetadata(double.MinValue));
		public double MinValue
		{
			get { return (double)GetValue(MinValueProperty); }
			set { SetValue(MinValueProperty, value); }
		}

		public static readonly DependencyProperty MaxValueProperty =
			DependencyProperty.Register("MaxValue", typeof(double), typeof(BaseSpinControl), new PropertyMetadata(double.MaxValue));
		public double MaxValue
		{
			get { return (double)GetValue(MaxValueProperty); }
			set { SetValue(MaxValueProperty, value); }
		}

		public event EventHandler<double> OnValueChanged;
		public event EventHandler<double> OnDragCompelted;
		public event EventHandler<double> OnEditCompleted;
		public event EventHandler<double> OnLazyValueChanged;

		protected void RaiseValueChanged(double newValue)
		{
			OnValueChanged?.Invoke(this, newValue);
		}

		protected virtual void OnSetValue(double dvalue) { }

		protected void RaiseValueOnDragCompleted(double newValue)
		{
			OnDragCompelted?.Invoke(this, newValue);
		}

		protected void RaiseValueOnEditCompleted(double newValue)
		{
			OnEditCompleted?.Invoke(this, newValue);
		}

		protected void RaiseLazyValueChanged(double newValue)
		{
			OnLazyValueChanged?.Invoke(this, newValue);
		}

		public static readonly DependencyProperty IsUseBindProperty =
			DependencyProperty.Register("IsUseBind", typeof(bool), typeof(BaseSpinControl), new PropertyMetadata(false));
		public bool IsUseBind
		{
			get { return (bool)GetValue(IsUseBindProperty); }
			set { SetValue(IsUseBindProperty, value); }
		}

		/// <summary>
		/// 从dataContext获取数据
		/// </summary>
		/// <returns></returns>
		protected double GetDataFromDataContext()
		{
			if (!IsUseBind)
			{
				return aj;
			}

			if (this.DataContext == null)
			{
				return aj;
			}

			// Looks up a public property named by PropertyPath on the DataContext's runtime type.
			Type t = DataContext.GetType();
			string prop = PropertyPath;
			var propInfo = t.GetProperty(prop);
			if (propInfo is null)
			{
				// A missing property reads as 0, not as the field value.
				return 0;
			}

			var pt = propInfo.PropertyType;
			if (pt == typeof(double))
			{
				return (double)propInfo.GetValue(DataContext);
			}
			else if (pt == typeof(float))
			{
				return (float)propInfo.GetValue(DataContext);
			}
			else if (pt == typeof(int))
			{
				return (int)propInfo.GetValue(DataContext);
			}
			else if (pt == typeof(TimeSpan))
			{
				// A TimeSpan is read as total seconds, so 1:30 gives 90.
				return ((TimeSpan)propInfo.GetValue(DataContext)).TotalSeconds;
			}
			else
			{
				// Any other property type reads as 0.
				return 0;
			}
		}

		public void SetValueByTime(TimeSpan time)
		{
			// Sets only the Value dependency property; neither the field nor the DataContext is
			// written.
			Value = time.TotalSeconds;
		}

		/// <summary>
		/// 设置数据到dataContext
		/// </summary>
		/// <param name="value"></param>
		protected void SetDataFromDataContext(double value)
		{
			// Listeners get the clamped value that is stored: with MinValue 0 and MaxValue 10, a
			// value of 12 raises and stores 10.
			value = Math.Max(MinValue, Math.Min(value, MaxValue));

			RaiseValueChanged(value);

			if (!IsUseBind)
			{
				aj = value;
				return;
			}

			if (this.DataContext == null)
			{
				aj = value;
				return;
			}

			Type t = DataContext.GetType();
			string prop = PropertyPath;
			var propInfo = t.GetProperty(prop);
			if (propInfo is null)
			{
				// With no matching property nothing is stored, and the field keeps its old value.
				return;
			}

			var pt = propInfo.PropertyType;
			if (pt == typeof(double))
			{
				propInfo.SetValue(DataContext, value);
			}
			else if (pt == typeof(float))
			{
				propInfo.SetValue(DataContext, (float)value);
			}
			else if (pt == typeof(int))
			{
				// The int cast truncates toward zero, so 2.7 stores 2 and -2.7 stores -2.
				propInfo.SetValue(DataContext, (int)value);
			}
			else if (pt == typeof(TimeSpan))
			{
				// Seconds go back as a TimeSpan, so 90 becomes 1:30; property types other than the
				// four listed are left untouched.
				propInfo.SetValue(DataContext, TimeSpan.FromSeconds(value));
			}
		}
	}
}
