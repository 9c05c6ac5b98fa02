/*
 * Hosts an MSAGL graph viewer inside a WPF user control and keeps it in step with a view model
 * that owns the graph. The viewer is built once the control is loaded and shows the model's
 * current Graph. It takes the new Graph whenever the model raises LayoutReset, and reports the
 * node under the mouse back to the model as the selected node.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Msagl.Drawing;

namespace ActivityGUIElements.FlatGUI.Diagnostics {
    /// <summary>
    /// Interaction logic for NswVisualization.xaml
    /// </summary>
    public partial class NswVisualization : UserControl {
        /// <summary>
        /// Captured during construction, so the model gets the synchronization context of the
        /// thread that creates the control.
        /// </summary>
        public NswVisualizationViewModel Model { get; } = new NswVisualizationViewModel(
            SynchronizationContext.Current);


        public NswVisualization() {
            InitializeComponent();
            Loaded += MainWindow_Loaded;
            DataContext = Model;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            CreateGraphViewer();
        }


        private Microsoft.Msagl.WpfGraphControl.GraphViewer m_viewer;

        void CreateGraphViewer()
        {
            m_viewer = new Microsoft.Msagl.WpfGraphControl.GraphViewer();
            m_viewer.BindToPanel(graphViewerPanel);
            m_viewer.Graph = Model.Graph;
            // Without this handler a reset would leave the viewer showing the previous Graph
            // instance.
            Model.LayoutReset += (o,e) =>
            {
                m_viewer.Graph = Model.Graph;
            };
            m_viewer.ObjectUnderMouseCursorChanged += viewer_ObjectUnderMouseCursorChanged;
        }

        private void viewer_ObjectUnderMouseCursorChanged(object sender, ObjectUnderMouseCursorChangedEventArgs e)
        {
            IViewerNode node = m_viewer.ObjectUnderMouseCursor as IViewerNode;
            // Pointing at an edge or empty space clears the selection, while a viewer node whose
            // Node is null leaves the selection as it was.
            if (node == null)
            {
                Model.SetSelectedGraphNode(null);
                return;
            }

            Node n = node.Node;
            if (n != null)
                Model.SetSelectedGraphNode(n);
        }
    }
}
