/*
 * Starts the site once per test class through run.sh and stops it with run.sh stop when that
 * class's tests finish; a non-zero start exit code fails the fixture. Root is found by walking up
 * from the test binaries to the first folder holding run.sh.
 */
using System;
using System.Diagnostics;
using System.IO;

// Starts the example site and the local SMTP server with run.sh for the tests, and stops them after.
public class SiteFixture : IDisposable
{
    public static readonly string Root = FindRoot();

    public SiteFixture()
    {
        if (Run("") != 0)
            throw new Exception("run.sh did not start the site");
    }

    public void Dispose()
    {
        Run("stop");
    }

    static int Run(string strArgs)
    {
        using (Process objRun = Process.Start(new ProcessStartInfo("bash", "run.sh " + strArgs)
            { WorkingDirectory = Root, UseShellExecute = false }))
        {
            objRun.WaitForExit();
            return objRun.ExitCode;
        }
    }

    static string FindRoot()
    {
        string strDir = AppDomain.CurrentDomain.BaseDirectory;
        // TrimEnd drops a trailing slash so GetDirectoryName moves up one level instead of
        // returning the same folder.
        while (!File.Exists(Path.Combine(strDir, "run.sh")))
            strDir = Path.GetDirectoryName(strDir.TrimEnd('/'));
        return strDir;
    }
}
