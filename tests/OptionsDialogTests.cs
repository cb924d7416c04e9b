/*
 * Drives the options dialog the way the host does. Each dialog test hooks Application.Idle and
 * calls ExecuteOptionsDialog. Once the modal OptionsDialog is open, the hook fills in the file
 * name and clicks a button, and the test then checks the options XML handed back through the ref
 * argument. The third test round-trips settings through a temporary file with XmlOptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dortabex.GeneralScanner;
using Xunit;

namespace DocxScanner.Tests
{
    // Opens the real dialog through the scanner, as the host does; runs under Xvfb.
    public class OptionsDialogTests
    {
        private const string Options = "<options><filename>/docs/a.docx</filename></options>";

        // Types fileName into the open dialog once it waits for input, then clicks the named button.
        private static object runDialog(string fileName, string button)
        {
            object param = Options;
            // The handler is declared before it is assigned so the lambda can unhook itself;
            // otherwise it would keep firing on later idle events.
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                // Idle can fire before the dialog is shown, so until the dialog exists the handler
                // does nothing and waits for the next idle event.
                OptionsDialog dialog = Application.OpenForms.OfType<OptionsDialog>().ToList().FirstOrDefault();
                if (dialog != null)
                {
                    Application.Idle -= idle;
                    dialog.Controls["textBoxFileName"].Text = fileName;
                    ((Button)dialog.Controls[button]).PerformClick();
                }
            };
            Application.Idle += idle;
            new Scanner().ExecuteOptionsDialog(ref param);
            return param;
        }

        [Fact]
        public void OK_hands_back_the_edited_options()
        {
            Assert.Equal("<options><filename>/docs/b.docx</filename></options>", runDialog("/docs/b.docx", "buttonOK"));
        }

        [Fact]
        public void Cancel_leaves_the_options_as_they_were()
        {
            // Assert.Same checks that cancelling hands back the same string object that was passed
            // in, not just equal text.
            Assert.Same(Options, runDialog("/docs/b.docx", "buttonCancel"));
        }

        [Fact]
        public void Saved_settings_load_into_other_options()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".scannersettings");
            new XmlOptions(Options).saveToFile(file);

            XmlOptions loaded = new XmlOptions("<options><filename>/other.docx</filename></options>");
            loaded.loadFromFile(file);
            // Loading replaces /other.docx with the saved /docs/a.docx.
            Assert.Equal("/docs/a.docx", loaded.getFileName());
        }
    }
}
