using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// The main window: it opens the files of the command line and hosts the map.
/// </summary>
public class frmMain : Form
{
    #region Command line
    /// <summary>
    /// The options of the command line. A file that does not exist is left out and listed in
    /// MissingFiles.
    /// </summary>
    public class CommandLineOptions
    {
        public readonly List<string> DesignFiles = new List<string>();
        public string SiteFile;
        public string JobFile;
        public string SecondSurfaceFile;
        public string AvoidanceFile;
        public string TrackFile;
        public readonly List<string> MissingFiles = new List<string>();
        public readonly List<string> UnknownOptions = new List<string>();

        public static CommandLineOptions Parse(string[] args)
        {
            CommandLineOptions options = new CommandLineOptions();
            for (int i = 0; i < args.Length; i++)
            {
                string option = args[i];
                string file = i + 1 < args.Length ? args[i + 1] : null;
                if (file == null || !IsFileOption(option))
                {
                    options.UnknownOptions.Add(option);
                    continue;
                }
                i++;
                if (!File.Exists(file))
                {
                    options.MissingFiles.Add(file);
                    continue;
                }
                switch (option)
                {
                    case "--design":
                        options.DesignFiles.Add(file);
                        break;
                    case "--site":
                        options.SiteFile = file;
                        break;
                    case "--job":
                        options.JobFile = file;
                        break;
                    case "--second-surface":
                        options.SecondSurfaceFile = file;
                        break;
                    case "--avoidance":
                        options.AvoidanceFile = file;
                        break;
                    default:
                        options.TrackFile = file;
                        break;
                }
            }
            return options;
        }

        private static bool IsFileOption(string option)
        {
            switch (option)
            {
                case "--design":
                case "--site":
                case "--job":
                case "--second-surface":
                case "--avoidance":
                case "--track":
                    return true;
                default:
                    return false;
            }
        }
    }
    #endregion

    #region Data members
    private readonly CommandLineOptions m_options;
    private Panel m_mapArea;
    #endregion

    public frmMain(string[] args)
    {
        m_options = CommandLineOptions.Parse(args);
        InitializeComponent();
    }

    public CommandLineOptions Options
    {
        get { return m_options; }
    }

    private void InitializeComponent()
    {
        Text = "SCS900 Map";
        ClientSize = new System.Drawing.Size(800, 600);
        m_mapArea = new Panel();
        m_mapArea.Dock = DockStyle.Fill;
        m_mapArea.BackColor = System.Drawing.Color.White;
        Controls.Add(m_mapArea);
    }

    /// <summary>Reports the files that were not found and the options not understood.</summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        List<string> problems = new List<string>();
        foreach (string file in m_options.MissingFiles)
            problems.Add("File not found: " + file);
        foreach (string option in m_options.UnknownOptions)
            problems.Add("Unknown option: " + option);
        if (problems.Count > 0)
            MessageBox.Show(this, string.Join(Environment.NewLine, problems), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
}
