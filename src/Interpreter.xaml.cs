/*
 * Merges several CSV files into one output file chosen by the user, keeping the header line only
 * from the first file that supplies any lines. SingleMerge takes the first file in each immediate
 * subfolder of a chosen folder, while MultiMerge takes the files picked in a multi-select dialog.
 * Both then ask for the output path and copy lines in order through a single writer. Activate
 * after each dialog brings this window back to the front, and the completion message is shown
 * without awaiting it.
 */
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Resources;
using Ookii.Dialogs.Wpf;
using System.IO;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace excelapp
{
    /// <summary>
    /// Interpreter.xaml interaction logic
    /// </summary>
    public partial class Interpreter : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Recreated on each SingleMerge call.
        /// </summary>
        VistaFolderBrowserDialog folderBrowserDialog;
        public Interpreter()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name only when a handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        //Funkcja ma za cel złączyć pliki w folderach rodziców
        private void SingleMerge(object sender, RoutedEventArgs e)
        {
            folderBrowserDialog = new VistaFolderBrowserDialog();
            bool? dialogResult = folderBrowserDialog.ShowDialog();
            Activate();
            if (dialogResult == true)
            {
                Microsoft.Win32.SaveFileDialog SaveFileDialog = new Microsoft.Win32.SaveFileDialog();
                SaveFileDialog.Filter = "Comma-separated values (.csv)|*.csv|All Files (*.*)|*.*";
                dialogResult = SaveFileDialog.ShowDialog();
                Activate();
                if (dialogResult == true)
                {
                    // Becomes true once a line has been written, so every later file drops its
                    // first line as a header. With three files of one header and two rows each,
                    // the output has 1 + 6 = 7 lines; an empty first file does not count.
                    bool first = false;
                    //Dla folderów targetu
                    DirectoryInfo target_folders = new DirectoryInfo(folderBrowserDialog.SelectedPath);
                    using (StreamWriter output_file = new StreamWriter(SaveFileDialog.FileName))
                    {
                        foreach (DirectoryInfo sub_folder in target_folders.GetDirectories())
                        {
                            //Przechodzi do podfolderu i otwiera pierwszy z brzegu plik
                            DirectoryInfo contractor_folders = new DirectoryInfo(target_folders.ToString() + "\\" + sub_folder.ToString());
                            // Subfolders without files are skipped; only the first entry from
                            // GetFiles is read, and the folder's other files are ignored.
                            if (contractor_folders.GetFiles().Length != 0)
                            {
                                using (StreamReader input_file = new StreamReader(contractor_folders.ToString() + "\\" + contractor_folders.GetFiles()[0].ToString()))
                                {
                                    //Czyta linie z tego pliku i przepisuje do nowego
                                    if (first == true)
                                        input_file.ReadLine();  //Skip first line of headers
                                    while (!input_file.EndOfStream)
                                    {
                                        string line = input_file.ReadLine();
                                        output_file.WriteLine(line);
                                        first = true;
                                    }
                                }
                            }
                        }
                    }
                    // Shown after the writer has been disposed, so the output file is complete by
                    // then.
                    DialogManager.ShowMessageAsync(this, "Gotowe", "");
                }
            }
        }

        //Funkcja ma za cel złączyć pliki wybrane przez użytkownika
        private void MultiMerge(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog OpenFileDialog = new Microsoft.Win32.OpenFileDialog();

            OpenFileDialog.Multiselect = true;
            OpenFileDialog.Filter = "Comma-separated values (.csv)|*.csv|All Files (*.*)|*.*";
            bool? dialogResult = OpenFileDialog.ShowDialog();
            Activate();
            if (dialogResult == true)
            {
                Microsoft.Win32.SaveFileDialog SaveFileDialog = new Microsoft.Win32.SaveFileDialog();
                SaveFileDialog.Filter = "Comma-separated values (.csv)|*.csv|All Files (*.*)|*.*";
                dialogResult = SaveFileDialog.ShowDialog();
                Activate();
                if (dialogResult == true)
                {
                    // Uses the same header rule as SingleMerge. Files are read in the order
                    // FileNames lists them, and each file after the first non-empty one loses its
                    // first line.
                    bool first = false;
                    //Dla plików do zintegrowania
                    using (StreamWriter output_file = new StreamWriter(SaveFileDialog.FileName))
                    {
                        for (int i = 0; i < OpenFileDialog.FileNames.Length; i++)
                        {
                            //Otwiera każdy z wybranych
                            using (StreamReader input_file = new StreamReader(OpenFileDialog.FileNames[i]))
                            {
                                //Czyta linijkę
                                if (first == true)
                                    input_file.ReadLine(); //Skip first line of headers
                                while (!input_file.EndOfStream)
                                {
                                    string line = input_file.ReadLine();
                                    output_file.WriteLine(line);
                                    first = true;
                                }
                            }
                        }
                    }
                    // Shown after the writer is disposed and the merged file is complete.
                    MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(this, "Gotowe", "");
                }
            }
        }
    }
}
