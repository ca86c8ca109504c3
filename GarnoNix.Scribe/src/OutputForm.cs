/*
 * Writes a set of HTML pages and two image files into a folder the user picks, then can open the
 * home page in a browser. The folder path is typed or chosen with the folder browser, and
 * IsFolderLocationValid checks it when the text box loses focus, after a pick, and again on Start.
 * The caller must set Pages before Start. CreateDocumentation adds a trailing backslash, creates
 * an images subfolder, saves the plus and minus resource images there as JPEGs, and passes each
 * page to WriteToFile, which rewrites links and image paths before writing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Resources;
using System.Drawing.Imaging;
using System.Linq;
using GarnoNix.Scribe.Business;
using GarnoNix.SqlServer;

using GarnoNix.Scribe.Business.Html;


namespace GarnoNix.Scribe
{
    public partial class OutputForm : Form
    {
        public OutputForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter is private, so only this form reads the list; the caller fills it before the
        /// user presses Start.
        /// </summary>
        internal List<Page> Pages { private get; set; }

        /// <summary>
        /// Set only after validation passes; by the time WriteToFile runs it ends with a backslash,
        /// so file names are appended directly.
        /// </summary>
        private string _outputFolder;

        internal void CreateDocumentation()
        {
            if (IsFolderLocationValid(txtFolderPath.Text))
            {
                _outputFolder = txtFolderPath.Text;

                if (Pages == null || _outputFolder == "")
                {
                    // Thrown before the try block, so the catch below does not handle it and it
                    // reaches the Start click handler.
                    throw new InvalidOperationException("ServerNode and OutputFolder need to be set before calling this method");
                }


                try
                {
                    //turn on the hour glass
                    Cursor = Cursors.WaitCursor;

                    //append a slash if they didn't specify
                    if (!_outputFolder.EndsWith(@"\"))
                    {
                        // For example, "C:\docs" becomes "C:\docs\", so the images go to
                        // "C:\docs\images\" and pages go to "C:\docs\<URL>".
                        _outputFolder = _outputFolder + @"\";
                    }

                    //create a directory for the images to live and transfer them there
                    Directory.CreateDirectory(_outputFolder + @"images");

                    string outFolder = _outputFolder + @"images\";

                    //save the resource images as .jpg files in their directory

                    ResourceManager resMgr = Properties.Resources.ResourceManager;
                    // Saved through a file stream, which takes the folder path as the other files do.
                    Image img = (Image)resMgr.GetObject("plus");
                    using (FileStream stream = File.Create(outFolder + @"plus.jpg")) img.Save(stream, ImageFormat.Jpeg);

                    img = (Image)resMgr.GetObject("minus");
                    using (FileStream stream = File.Create(outFolder + @"minus.jpg")) img.Save(stream, ImageFormat.Jpeg);


                    //write each html object to its file
                    foreach (Page page in Pages)
                    {
                        // Each page's URL is used as its file name relative to the output folder,
                        // so pages with the same URL overwrite one another.
                        WriteToFile(page.htmlDocument.GetHtml(), page.htmlDocument.URL);
                    }

                    MessageBox.Show("Finished");

                    //launch the home page in the user's default browser
                    if (chkDisplayHtml.Checked)
                    {

                        // This assumes one of the pages is written as index.html. Starting a file
                        // path opens it with its associated program; Mono starts no such program,
                        // so on Linux xdg-open is handed the path with the file system's slashes.
                        string homePage = _outputFolder + "index.html";
                        // The trailing backslash from above is also added on Unix, so
                        // "/home/u/out\index.html" becomes "/home/u/out/index.html". The quotes
                        // keep a path with spaces as one argument.
                        ProcessStartInfo psi = Environment.OSVersion.Platform == PlatformID.Unix
                            ? new ProcessStartInfo("xdg-open", "\"" + homePage.Replace('\\', '/') + "\"") { UseShellExecute = false }
                            : new ProcessStartInfo(homePage);
                        Process.Start(psi);
                    }
                    // Reached only on success; after an error the form stays open so the user can
                    // choose another folder and retry.
                    Close();
                }
                catch (Exception exception)
                {
                    // Both the message and the stack trace are passed to Diagnostic before the
                    // user sees a generic error box.
                    Diagnostic.WriteLine("Error:" + exception.Message);
                    Diagnostic.WriteLine("Error:" + exception.StackTrace);
                    MessageBox.Show("Error: Unable to create documentation", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // Runs on success and on failure, so the wait cursor never stays on.
                    Cursor = Cursors.Default;
                }
            }
        }


        private void WriteToFile(string html, string fileName)
        {
            html = html.Replace("http://", "");
            html = html.Replace("www.garnonix.com", "http://www.garnonix.com");
            // Image references under the document root become relative "images/" paths, which
            // point at the folder created in CreateDocumentation.
            html = html.Replace(Document.RootFolderPath, @"images/");


            //create an html file for the object
            StreamWriter fileProcessor = new StreamWriter(_outputFolder + fileName);
            fileProcessor.Write(html);
            fileProcessor.Close();
        }



        /// <summary>
        /// Returns true only when the folder exists, can be listed, and holds no files or
        /// subfolders. Each known failure shows its own message box and returns false.
        /// </summary>
        private bool IsFolderLocationValid(string folderLocation)
        {

            try
            {

                if ((Directory.GetFiles(folderLocation).Count() > 0) | (Directory.GetDirectories(folderLocation).Count() > 0))
                {
                    MessageBox.Show("Error: Target folder is not empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch (DirectoryNotFoundException)
            {
                MessageBox.Show("Error: Specified directory doesn't exist", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (PathTooLongException)
            {
                MessageBox.Show("Error: Directory path is too long", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (ArgumentNullException)
            {
                MessageBox.Show("Error: You didn't specify a directory path", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (IOException)
            {
                MessageBox.Show("Error: Unable to read from file system", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (ArgumentException)
            {
                MessageBox.Show("Error: Invalid directory path", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("Error: You don't have write access to this folder", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }


            return true;

        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            CreateDocumentation();
        }

        private void frmOutput_Load(object sender, EventArgs e)
        {
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A picked folder is checked at once, but only as a warning; Start checks it again before
        /// writing.
        /// </summary>
        private void btnFolder_Click(object sender, EventArgs e)
        {

            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

            folderBrowser.ShowNewFolderButton = true;
            folderBrowser.Description = "Select Folder:";

            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {

                txtFolderPath.Text = folderBrowser.SelectedPath;

                IsFolderLocationValid(txtFolderPath.Text);
            }

            folderBrowser.Dispose();
        }

        private void txtFolderPath_Leave(object sender, EventArgs e)
        {
            // An empty box is not checked when focus leaves it, so tabbing past it shows no error;
            // Start still validates whatever text is there.
            if (txtFolderPath.Text != "")
            IsFolderLocationValid(txtFolderPath.Text);

        }
    }
}
