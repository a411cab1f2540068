// Stands in for the Burn engine of WiX v3 (the host program that runs a bootstrapper application):
// implements BootstrapperCore's IBootstrapperEngine. It keeps the bundle's variables and answers
// Detect, Plan and Apply with the BA's callbacks in Burn's order on an engine thread; nothing is
// installed. Members the BA never calls throw NotImplementedException.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Burn
{
    public class BurnEngine : IBootstrapperEngine
    {
        const int S_OK = 0;
        const int E_MOREDATA = unchecked((int)0x800700EA);
        const int E_NOTFOUND = unchecked((int)0x80070490);
        // HRESULT_FROM_WIN32(ERROR_INSTALL_USEREXIT): what Burn reports when the BA cancels.
        const int E_USEREXIT = unchecked((int)0x80070642);

        readonly Dictionary<string, string> variables = new Dictionary<string, string>();
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly ManualResetEvent quit = new ManualResetEvent(false);
        readonly IList<string> packages;

        public BurnEngine(IList<string> packages)
        {
            this.packages = packages;
            Thread engineThread = new Thread(() =>
            {
                foreach (Action step in work.GetConsumingEnumerable())
                    step();
            });
            engineThread.IsBackground = true;
            engineThread.Start();
        }

        /// <summary>The BA the callbacks go to; the host sets it after creating the BA.</summary>
        public IBootstrapperApplication Application { get; set; }

        /// <summary>The bundle's variables, as strings: the BA reads and writes string variables only.</summary>
        public IDictionary<string, string> Variables { get { return variables; } }

        public int ExitCode { get; private set; }

        public void WaitForQuit()
        {
            quit.WaitOne();
        }

        public void GetPackageCount(out int pcPackages)
        {
            throw new NotImplementedException();
        }

        public int GetVariableNumeric(string wzVariable, out long pllValue)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Writes the value and its terminating null into the caller's buffer; a buffer too small
        /// (or none) gets E_MOREDATA and the size it needs.
        /// </summary>
        public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue)
        {
            string text;
            if (!TryGetText(wzVariable, out text))
                return E_NOTFOUND;
            if (wzValue == IntPtr.Zero || pcchValue <= text.Length)
            {
                pcchValue = text.Length + 1;
                return E_MOREDATA;
            }
            Marshal.Copy((text + "\0").ToCharArray(), 0, wzValue, text.Length + 1);
            pcchValue = text.Length;
            return S_OK;
        }

        public int GetVariableVersion(string wzVariable, out long pqwValue)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Replaces each [Name] with the variable's value, or nothing when it is unset. The
        /// caller's builder grows as needed, so the size is never too small.
        /// </summary>
        public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut)
        {
            string text = Regex.Replace(wzIn, @"\[([^\[\]]+)\]", m =>
            {
                string value;
                return TryGetText(m.Groups[1].Value, out value) ? value : "";
            });
            wzOut.Length = 0;
            wzOut.Append(text);
            pcchOut = text.Length;
            return S_OK;
        }

        public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut)
        {
            throw new NotImplementedException();
        }

        public void EvaluateCondition(string wzCondition, out bool pf)
        {
            throw new NotImplementedException();
        }

        /// <summary>Lines go to the file the WixBundleLog variable names, as Burn's log does.</summary>
        public void Log(LogLevel level, string wzMessage)
        {
            string log;
            if (TryGetText("WixBundleLog", out log))
            {
                lock (quit)
                    File.AppendAllText(log, string.Format("[{0:HH:mm:ss}] {1}: {2}{3}", DateTime.Now, level, wzMessage, Environment.NewLine));
            }
        }

        public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult)
        {
            throw new NotImplementedException();
        }

        /// <summary>No parent bundle listens here: the answer is IDNOACTION.</summary>
        public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult)
        {
            pnResult = 0;
        }

        public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwValue, UpdateHashType hashType, byte[] rgbHash, int cbHash)
        {
            throw new NotImplementedException();
        }

        public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath)
        {
            throw new NotImplementedException();
        }

        public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword)
        {
            throw new NotImplementedException();
        }

        public void SetVariableNumeric(string wzVariable, long llValue)
        {
            throw new NotImplementedException();
        }

        /// <summary>A null value unsets the variable.</summary>
        public void SetVariableString(string wzVariable, IntPtr wzValue)
        {
            lock (variables)
            {
                if (wzValue == IntPtr.Zero)
                    variables.Remove(wzVariable);
                else
                    variables[wzVariable] = Marshal.PtrToStringUni(wzValue);
            }
        }

        public void SetVariableVersion(string wzVariable, long qwValue)
        {
            throw new NotImplementedException();
        }

        public void CloseSplashScreen()
        {
            throw new NotImplementedException();
        }

        /// <summary>Every package is absent: nothing is installed here.</summary>
        public void Detect(IntPtr hwndParent)
        {
            work.Add(() =>
            {
                Application.OnDetectBegin(false, packages.Count);
                foreach (string id in packages)
                    Application.OnDetectPackageComplete(id, S_OK, PackageState.Absent);
                Application.OnDetectComplete(S_OK);
            });
        }

        public void Plan(LaunchAction action)
        {
            work.Add(() =>
            {
                bool remove = LaunchAction.Uninstall == action;
                Application.OnPlanBegin(packages.Count);
                foreach (string id in packages)
                {
                    Application.OnPlanPackageComplete(id, S_OK, PackageState.Absent,
                        remove ? RequestState.Absent : RequestState.Present,
                        remove ? ActionState.Uninstall : ActionState.Install, ActionState.None);
                }
                Application.OnPlanComplete(S_OK);
            });
        }

        public int Elevate(IntPtr hwndParent)
        {
            throw new NotImplementedException();
        }

        public void Apply(IntPtr hwndParent)
        {
            work.Add(() => Application.OnApplyComplete(RunApply(), ApplyRestart.None));
        }

        /// <summary>Cache then execute each package; a Cancel answer stops the apply.</summary>
        int RunApply()
        {
            if (Result.Cancel == Application.OnApplyBegin())
                return E_USEREXIT;
            int count = packages.Count;
            for (int i = 0; i < count; i++)
            {
                if (Result.Cancel == Application.OnCacheAcquireProgress(packages[i], packages[i], 1, 1, (i + 1) * 100 / count))
                    return E_USEREXIT;
                Application.OnCacheAcquireComplete(packages[i], packages[i], S_OK, 0);
            }
            Application.OnCacheComplete(S_OK);
            for (int i = 0; i < count; i++)
            {
                if (Result.Cancel == Application.OnExecutePackageBegin(packages[i], true)
                    || Result.Cancel == Application.OnExecuteProgress(packages[i], 100, (i + 1) * 100 / count)
                    || Result.Cancel == Application.OnExecutePackageComplete(packages[i], S_OK, ApplyRestart.None, 0))
                    return E_USEREXIT;
            }
            return S_OK;
        }

        public void Quit(int dwExitCode)
        {
            ExitCode = dwExitCode;
            quit.Set();
        }

        public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout)
        {
            throw new NotImplementedException();
        }

        bool TryGetText(string name, out string text)
        {
            lock (variables)
                return variables.TryGetValue(name, out text);
        }
    }
}
