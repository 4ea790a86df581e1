// Shared base of the stand-ins for the ActiveX controls that the program places on its form.
// The real controls drive phone devices, a sound card, players and network clients on Windows and
// cannot be had here. A stand-in is a plain Control that the designer code can create, initialise
// and wire like the real one; it writes every method call to standard output and raises its
// events only when told to through the event channel (EventChannel.cs).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;

namespace StubControls
{
    /// <summary>
    /// A stand-in for an ActiveX control: it has the OcxState and ISupportInitialize members that
    /// the designer code uses, logs each call as "name.Method(args) = answer", and raises events
    /// on the UI thread for the event channel.
    /// </summary>
    public class StubControl : Control, ISupportInitialize
    {
        private static readonly List<StubControl> s_controls = new List<StubControl>();

        public StubControl()
        {
            lock (s_controls)
            {
                s_controls.Add(this);
            }
            EventChannel.Start();
        }

        /// <summary>The saved state of the real control; the designer assigns it and nothing reads it.</summary>
        public AxHost.State OcxState { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>The first created stand-in with this Name, or null.</summary>
        internal static StubControl Find(string strName)
        {
            lock (s_controls)
            {
                foreach (StubControl control in s_controls)
                {
                    if (control.Name == strName)
                        return control;
                }
            }
            return null;
        }

        /// <summary>
        /// A real ActiveX control runs whether it is shown or not, but a hidden Control gets no
        /// window handle, and without one the event channel cannot reach the UI thread through
        /// it. So a stand-in takes its handle together with its parent's, shown or hidden.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent == null)
                return;
            if (Parent.IsHandleCreated)
            {
                if (!IsHandleCreated)
                    CreateHandle();
            }
            else
            {
                Parent.HandleCreated += Parent_HandleCreated;
            }
        }

        private void Parent_HandleCreated(object sender, EventArgs e)
        {
            ((Control)sender).HandleCreated -= Parent_HandleCreated;
            if (sender == Parent && !IsHandleCreated && !IsDisposed)
                CreateHandle();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (s_controls)
                {
                    s_controls.Remove(this);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>Writes "name.method(args) = answer" to standard output and gives back the answer.</summary>
        protected T Call<T>(string strMethod, T answer, params object[] args)
        {
            WriteLine(CallText(strMethod, args) + " = " + Format(answer));
            return answer;
        }

        /// <summary>Writes "name.method(args)" for a method that answers nothing.</summary>
        protected void Call(string strMethod, params object[] args)
        {
            WriteLine(CallText(strMethod, args));
        }

        /// <summary>Called on the UI thread just before an event from the channel reaches its handlers.</summary>
        protected virtual void OnEventRaising(string strEvent, object e)
        {
        }

        /// <summary>This machine's IPv4 address: the first one that is not loopback, else 127.0.0.1.</summary>
        protected static string LocalIPv4()
        {
            try
            {
                foreach (NetworkInterface network in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (network.NetworkInterfaceType == NetworkInterfaceType.Loopback || network.OperationalStatus == OperationalStatus.Down)
                        continue;
                    foreach (UnicastIPAddressInformation address in network.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address.Address))
                            return address.Address.ToString();
                    }
                }
                foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address))
                        return address.ToString();
                }
            }
            catch (Exception)
            {
            }
            return "127.0.0.1";
        }

        /// <summary>
        /// Raises the event named strEvent with arguments converted from the words; on the UI
        /// thread, waiting for the handlers. Gives back null, or what was wrong.
        /// </summary>
        internal string RaiseEvent(string strEvent, string[] words)
        {
            EventInfo info = GetType().GetEvent(strEvent, BindingFlags.Public | BindingFlags.Instance);
            if (info == null)
                return "unknown event " + strEvent + " on " + Name;
            FieldInfo field = info.DeclaringType.GetField(info.Name, BindingFlags.NonPublic | BindingFlags.Instance);
            if (field == null)
                return "event " + strEvent + " cannot be raised";

            object e;
            Type argsType = info.EventHandlerType.GetMethod("Invoke").GetParameters()[1].ParameterType;
            if (argsType == typeof(EventArgs))
            {
                if (words.Length != 0)
                    return strEvent + " takes no arguments";
                e = EventArgs.Empty;
            }
            else
            {
                string strError = CreateEvent(argsType, words, out e);
                if (strError != null)
                    return strError;
            }

            if (!IsHandleCreated)
                return Name + " has no window handle yet";

            Exception thrown = null;
            try
            {
                Invoke((MethodInvoker)delegate
                {
                    try
                    {
                        OnEventRaising(info.Name, e);
                        Delegate handler = (Delegate)field.GetValue(this);
                        if (handler != null)
                            handler.DynamicInvoke(this, e);
                    }
                    catch (TargetInvocationException ex)
                    {
                        thrown = ex.InnerException ?? ex;
                    }
                    catch (Exception ex)
                    {
                        thrown = ex;
                    }
                });
            }
            catch (Exception ex)
            {
                return "cannot reach the UI thread: " + ex.Message;
            }
            if (thrown != null)
                return "handler of " + strEvent + " threw " + thrown.GetType().Name + ": " + thrown.Message;
            return null;
        }

        /// <summary>
        /// Builds the event class through its public constructor, one word per parameter; a last
        /// string parameter takes all remaining words.
        /// </summary>
        private static string CreateEvent(Type argsType, string[] words, out object e)
        {
            e = null;
            ConstructorInfo[] constructors = argsType.GetConstructors();
            if (constructors.Length != 1)
                return argsType.Name + " has no single public constructor";
            ParameterInfo[] parameters = constructors[0].GetParameters();
            int nCount = parameters.Length;

            if (words.Length < nCount)
                return "missing argument " + parameters[words.Length].Name + " (" + parameters[words.Length].ParameterType.Name + ")";
            if (words.Length > nCount && (nCount == 0 || parameters[nCount - 1].ParameterType != typeof(string)))
                return "too many arguments: " + argsType.Name + " takes " + nCount;

            object[] values = new object[nCount];
            for (int i = 0; i < nCount; i++)
            {
                string strWord = (i == nCount - 1) ? string.Join(" ", words, i, words.Length - i) : words[i];
                Type type = parameters[i].ParameterType;
                try
                {
                    if (type == typeof(bool) && (strWord == "0" || strWord == "1"))
                        values[i] = strWord == "1";
                    else
                        values[i] = Convert.ChangeType(strWord, type, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    return "bad argument " + parameters[i].Name + " (" + type.Name + "): " + strWord + ": " + ex.Message;
                }
            }
            e = constructors[0].Invoke(values);
            return null;
        }

        private string CallText(string strMethod, object[] args)
        {
            string[] texts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
                texts[i] = Format(args[i]);
            return (string.IsNullOrEmpty(Name) ? GetType().Name : Name) + "." + strMethod + "(" + string.Join(", ", texts) + ")";
        }

        private static string Format(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static void WriteLine(string strLine)
        {
            Console.WriteLine(strLine);
            Console.Out.Flush();
        }
    }
}
