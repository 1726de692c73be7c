/*
 * Drives a console utility that exists only as a type loaded by name, calling its Main,
 * ParseCommandLine and ModifyXml methods through reflection. Each test gets a fresh data root
 * holding a DMServerName.xml file, which the utility reads and rewrites. Main runs with the
 * console redirected so its output can be checked. The other helpers create an instance, parse
 * arguments into it and then run the XML step on that same instance, because ModifyXml acts on the
 * state that parsing left behind.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.XPath;
using NUnit.Framework;
using Sage.Configuration;

namespace SageDMDemoUtil.Tests
{
    public class DmDemoUtilTests
    {
        /// <summary>
        /// throwOnError is true, so a type that cannot be loaded fails when the fixture class
        /// initializes instead of yielding null.
        /// </summary>
        static readonly Type UtilType = Type.GetType("Sage.DMDemoUtil.DmDemoUtil, SageDMDemoUtil", true);
        /// <summary>
        /// The flags reach static, instance and non-public members, since the utility's methods and
        /// its _action field are looked up with them.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        string _root, _xmlFile;

        [SetUp]
        public void MakeDataRoot()
        {
            _root = Path.Combine(Path.GetTempPath(), "dmdemo-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, _root);
            string folder = Path.Combine(LibraryManager.SharedConfigLocation, "DocumentManagement", "Version 3.0", "DMClient");
            Directory.CreateDirectory(folder);
            _xmlFile = Path.Combine(folder, "DMServerName.xml");
            // ServerName and LeaseInterval are set here so the install test can check that
            // ServerName is replaced and LeaseInterval is kept.
            File.WriteAllText(_xmlFile, "<DMServer ServerName='localhost' Docuvault='DocuVault' LeaseInterval='3' />");
        }

        [TearDown]
        public void DropDataRoot()
        {
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, null);
            // Main sets Environment.ExitCode, and the value would otherwise carry into later tests
            // and the test process.
            Environment.ExitCode = 0;
            Directory.Delete(_root, true);
        }

        static string RunMain(params string[] args)
        {
            TextWriter oldOut = Console.Out;
            TextReader oldIn = Console.In;
            var output = new StringWriter();
            Console.SetOut(output);
            // Input is one empty line, so any line read from the console returns at once instead
            // of blocking.
            Console.SetIn(new StringReader("\n"));
            // Main is static, hence the null target. The finally block restores the real console
            // even when Main throws.
            try { UtilType.GetMethod("Main", Any).Invoke(null, new object[] { args }); }
            finally { Console.SetOut(oldOut); Console.SetIn(oldIn); }
            return output.ToString();
        }

        static object Parsed(params string[] args)
        {
            object util = Activator.CreateInstance(UtilType, true);
            // The bool that ParseCommandLine returns is ignored; callers use the parsed instance.
            UtilType.GetMethod("ParseCommandLine", Any).Invoke(util, new object[] { args });
            return util;
        }

        static void ModifyXml(object util)
        {
            // The reflection wrapper is unwrapped so that Assert.Throws sees the utility's own
            // exception type.
            try { UtilType.GetMethod("ModifyXml", Any).Invoke(util, null); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        [Test]
        public void HelpShowsUsage()
        {
            string output = RunMain("-h");
            StringAssert.Contains("DMDemoUtil usage:", output);
            StringAssert.Contains("--> Verify DemoMode", output);
            Assert.AreEqual(0, Environment.ExitCode);
        }

        [Test]
        public void FailedInstallReportsErrorExitCodeAndLeavesXml()
        {
            // No Cypress.DVA.dll under the shared libraries: the GAC step fails before the XML step.
            string output = RunMain("-i");
            StringAssert.Contains("Error executing DmDemoUtil:", output);
            StringAssert.Contains("Cannot find Cypress.DVA.dll", output);
            // The error path sets exit code 1, and the XML file is left without DemoMode.
            Assert.AreEqual(1, Environment.ExitCode);
            StringAssert.DoesNotContain("DemoMode", File.ReadAllText(_xmlFile));
        }

        [Test]
        public void InstallWritesDemoModeVerifyAcceptsItUninstallRemovesIt()
        {
            // Install adds DemoMode="true", sets ServerName to this machine's name and leaves
            // LeaseInterval as it was. Verify then succeeds.
            ModifyXml(Parsed("-i"));
            var server = new XPathDocument(_xmlFile).CreateNavigator().SelectSingleNode("/DMServer");
            Assert.AreEqual("true", server.GetAttribute("DemoMode", ""));
            Assert.AreEqual(Environment.MachineName, server.GetAttribute("ServerName", ""));
            Assert.AreEqual("3", server.GetAttribute("LeaseInterval", ""));
            ModifyXml(Parsed("-v"));

            // "/U" with a slash and uppercase is parsed like "-u". After uninstall removes
            // DemoMode, verify throws XPathException.
            ModifyXml(Parsed("/U"));
            StringAssert.DoesNotContain("DemoMode", File.ReadAllText(_xmlFile));
            Assert.Throws<XPathException>(() => ModifyXml(Parsed("-v")));
        }

        [Test]
        public void XmlStepNeedsTheExistingFile()
        {
            File.Delete(_xmlFile);
            Assert.Throws<FileNotFoundException>(() => ModifyXml(Parsed("-i")));
        }

        /// <summary>
        /// Each case gives the arguments, the bool ParseCommandLine should return and the value
        /// expected in its private _action field afterwards.
        /// </summary>
        [TestCase(new[] { "-i" }, true, 0x03)]
        [TestCase(new[] { "/V" }, true, 0x02)]
        [TestCase(new[] { "-u", "-x" }, true, 0x04)]
        [TestCase(new[] { "-i", "-u" }, false, 0x07)]
        [TestCase(new[] { "-?" }, false, 0x20)]
        [TestCase(new string[0], false, 0x00)]
        public void CommandLineParsing(string[] args, bool valid, int action)
        {
            object util = Activator.CreateInstance(UtilType, true);
            var output = new StringWriter();
            TextWriter oldOut = Console.Out;
            Console.SetOut(output);
            // The console is captured so messages printed while parsing stay out of the test
            // output.
            try { Assert.AreEqual(valid, UtilType.GetMethod("ParseCommandLine", Any).Invoke(util, new object[] { args })); }
            finally { Console.SetOut(oldOut); }
            Assert.AreEqual(action, (int)UtilType.GetField("_action", Any).GetValue(util));
        }
    }
}
