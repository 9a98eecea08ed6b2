namespace RevolvePlugin
{
  /// <summary>
  /// Base class for any Eto panel implementation that supplies a wizard page.
  /// </summary>
  internal abstract class SampleCsWizardEtoPanel : Eto.Forms.Panel
  {
    /// <summary>
    /// Each page keeps the shared view model so pages can reach the document and switch the
    /// displayed page.
    /// </summary>
    protected SampleCsWizardEtoPanel(SampleCsWizardPanelViewModel dataContext)
    {
      ViewModel = dataContext;
    }

    protected SampleCsWizardPanelViewModel ViewModel { get; }
  }
}
