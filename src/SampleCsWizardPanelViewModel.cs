using Eto.Forms;

using Rhino;
using Rhino.UI;

namespace RevolvePlugin
{
  /// <summary>
  /// View model behind the panel controller view.
  /// </summary>
  internal class SampleCsWizardPanelViewModel : ViewModel
  {
    /// <summary>
    /// Constructs the view model.
    /// </summary>
    /// <param name="documentRuntimeSerialNumber">The runtime serial number of the document that hosts the panel.</param>
    public SampleCsWizardPanelViewModel(uint documentRuntimeSerialNumber)
    {
      DocumentRuntimeSerialNumber = documentRuntimeSerialNumber;

      // Pages are built once and reused; index 0 is the page shown first.
      m_panels = new SampleCsWizardEtoPanel[]
        {
          new EtoPanel0(this),
        };


      // Initialize the view for the first page.
      Content = m_panels[0];
    }

    /// <summary>
    /// Gets the runtime serial number of the document that holds the wizard.
    /// </summary>
    public uint DocumentRuntimeSerialNumber { get; }

    /// <summary>
    /// The document corresponding to the <see cref="DocumentRuntimeSerialNumber"/>.
    /// </summary>
    public RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(DocumentRuntimeSerialNumber);

    /// <summary>
    /// Gets the content of the panel.
    /// </summary>
    public Control Content
    {
      get => m_content;
      set
      {
        // Skips redundant change notifications so the bound panel does not reassign identical
        // content.
        if (Equals(m_content, value))
          return;

        m_content = value;
        // MainPanel binds to this property, so raising the change is what swaps the visible page.
        RaisePropertyChanged();
      }
    }
    Control m_content;

    readonly SampleCsWizardEtoPanel[] m_panels;
  }
}
