/*
 * Runs the support utility under Mono against a throwaway HOME. That HOME holds a fake
 * current-user registry with add-in keys, their subkeys and sibling keys. The test then checks
 * that only the add-in keys were removed. CreateKey builds each key as a directory found through
 * KeyDir, and RunUtility starts the executable with HOME pointing there. The utility must exit
 * with code 0 within a minute, including on a second run over the already cleaned tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class SupportUtilityTests
    {
        /// <summary>
        /// Keys the utility is expected to delete; the test also gives each one a Sub child, so
        /// removal must cover the whole subtree.
        /// </summary>
        static readonly string[] AddinKeys =
        {
            @"Software\Classes\CLSID\{3B70FAC8-864F-4559-953F-B9B83CFEC6F3}",
            @"Software\Classes\SAVisioDesigner",
            @"Software\Microsoft\Visio\Addins\SAVisioDesigner",
            @"Software\Elvator\SAProcessIntegrator",
        };

        // Mono keeps HKCU as folders of values.xml under $HOME/.mono/registry/CurrentUser (lower case).
        static string KeyDir(string home, string key) =>
            Path.Combine(home, ".mono", "registry", "CurrentUser", key.ToLowerInvariant().Replace('\\', '/'));

        /// <summary>
        /// Writes one string value so the key directory is not empty; surviving neighbours are
        /// later detected by this values.xml file.
        /// </summary>
        static void CreateKey(string home, string key)
        {
            Directory.CreateDirectory(KeyDir(home, key));
            File.WriteAllText(Path.Combine(KeyDir(home, key), "values.xml"),
                "<values><value name=\"v\" type=\"string\">x</value></values>");
        }

        static void RunUtility(string home)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SAPISupportUtility.exe");
            // UseShellExecute must be false for EnvironmentVariables to apply; the quotes keep a
            // BaseDirectory containing spaces as one argument.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false };
            // Points Mono's registry at the temporary tree instead of the real user's registry.
            psi.EnvironmentVariables["HOME"] = home;
            using (var p = Process.Start(psi))
            {
                // WaitForExit returns false if the process is still running after 60000 ms, so a
                // hang fails the test instead of blocking it.
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
            }
        }

        [Fact]
        public void RemovesTheAddinKeysAndLeavesTheirNeighbours()
        {
            // The "N" format gives 32 hex digits without dashes, so every run gets its own fresh
            // directory.
            var home = Path.Combine(Path.GetTempPath(), "sapi-" + Guid.NewGuid().ToString("N"));
            foreach (var key in AddinKeys)
            {
                CreateKey(home, key);
                CreateKey(home, key + @"\Sub");
            }
            // These siblings share a parent with the add-in keys, so they catch deletion that
            // reaches too high.
            CreateKey(home, @"Software\Classes\CLSID\{00000000-0000-0000-0000-000000000001}");
            CreateKey(home, @"Software\Microsoft\Visio\Addins\Other");
            CreateKey(home, @"Software\Elvator\Other");

            RunUtility(home);

            // The parent directory being gone also proves its Sub child is gone; the key is passed
            // as the failure message.
            foreach (var key in AddinKeys)
                Assert.False(Directory.Exists(KeyDir(home, key)), key);
            Assert.True(File.Exists(Path.Combine(KeyDir(home, @"Software\Classes\CLSID\{00000000-0000-0000-0000-000000000001}"), "values.xml")));
            Assert.True(File.Exists(Path.Combine(KeyDir(home, @"Software\Microsoft\Visio\Addins\Other"), "values.xml")));
            Assert.True(File.Exists(Path.Combine(KeyDir(home, @"Software\Elvator\Other"), "values.xml")));

            // absent keys: still ends quietly
            RunUtility(home);
            Directory.Delete(home, true);
        }
    }
}
