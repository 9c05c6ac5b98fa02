/*
 * Code-behind for a WPF window whose data context follows the view model assigned through Model.
 */
using System.Windows;

namespace ActivityKalibration
{
  /// <summary>
  /// Interaction logic for TouchscreenTool.xaml
  /// </summary>
  internal sealed partial class TouchscreenTool : Window
  {
    private TouchscreenToolViewModel m_model;

    public TouchscreenToolViewModel Model 
    { 
      get => m_model; 
      set 
      {
        if (ReferenceEquals(m_model, value))
          return;
        m_model = value;
        DataContext = m_model;
      }
    }

    public TouchscreenTool()
    {
      InitializeComponent();
      // Model is still null here, so bindings stay empty until a view model is assigned.
      DataContext = Model;
    }
  }

}
