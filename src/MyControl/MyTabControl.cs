namespace MyControl
{
    /// <summary>
    /// The options dialog's page holder; the dialog sets its look.
    /// </summary>
    public class MyTabControl : System.Windows.Forms.TabControl
    {
    }
}
