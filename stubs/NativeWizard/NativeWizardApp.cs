// Stand-in for the native setup wizard application (org.tizen.wizard): it draws the native pages of a
// setup and talks with the wizard service (070) over its message port "WizardPort". On launch it listens
// on that port and, once the wizard's own port listens, sends "finishLoading" with the pages it draws; the
// wizard answers with the pages of the flow. It then shows the page each "notify*Page" names, and while a
// page of the flow shows it takes the remote keys (on the device its window is on top): Right or Return
// goes to the next page ("notifyNextPage"; past the last page the setup ends: "exitApp"), Left or Back to
// the previous page ("notifyPrevPage"), a digit N to the N-th page ("notifyJumpPage"). "exitApp" from the
// wizard closes it. Each message sent or received is printed as one line ("org.tizen.wizard: ...").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.NUI;

namespace StandIn.NativeWizard
{
    internal static class NativeWizardApp
    {
        private const string AppId = "org.tizen.wizard";
        private const string PortName = "WizardPort";

        /// <summary>The pages this application draws.</summary>
        private static readonly string[] NativePages = { "language", "network", "terms" };

        private static MessagePort port;
        private static string wizardAppId;
        private static List<string> flow = new List<string>(NativePages);
        private static string current;

        [ModuleInitializer]
        internal static void Register() => StandInApplications.Register(AppId, OnLaunch);

        private static void OnLaunch(AppControl request)
        {
            if (port != null)
            {
                return;
            }
            wizardAppId = Application.Current?.ApplicationInfo.ApplicationId;
            port = new MessagePort(PortName, false, AppId);
            port.MessageReceived += OnMessage;
            port.Listen();
            Window.Instance.KeyEvent += OnKey;
            int tries = 0;
            // Loading is done once the wizard's port listens (it opens it after launching this application).
            HostLoop.AddTimer(100, () =>
            {
                if (port == null)
                {
                    return false;
                }
                if (!new RemotePort(wizardAppId, PortName, false).IsRunning())
                {
                    return ++tries < 100;
                }
                Send(("cmd", "finishLoading"), ("data", "[" + string.Join(",", NativePages.Select(p => "\"" + p + "\"")) + "]"));
                return false;
            });
        }

        private static void OnMessage(object sender, MessageReceivedEventArgs e)
        {
            e.Message.TryGetItem("cmd", out string cmd);
            e.Message.TryGetItem("data", out string data);
            e.Message.TryGetItem("cur", out string cur);
            e.Message.TryGetItem("prev", out string prev);
            Console.WriteLine($"{AppId}: received {cmd}" + (cur != null ? $" cur={cur} prev={prev}" : $" data={data}"));
            switch (cmd)
            {
                case "finishLoading":
                case "restructList":
                case "finishRestruct":
                    flow = ParseList(data);
                    break;
                case "notifyNextPage":
                case "notifyPrevPage":
                case "notifyJumpPage":
                case "notifyStartPage":
                    current = cur;
                    Console.WriteLine($"{AppId}: shows page {current} ({flow.IndexOf(current) + 1} of {flow.Count})");
                    break;
                case "exitApp":
                    Close();
                    break;
            }
        }

        private static void OnKey(object sender, Window.KeyEventArgs e)
        {
            int index = flow.IndexOf(current);
            if (port == null || e.Key.State != Key.StateType.Down || index < 0)
            {
                return;
            }
            string key = e.Key.KeyPressedName;
            if (key == "Right" || key == "Return")
            {
                if (index + 1 < flow.Count)
                {
                    Move("notifyNextPage", index + 1);
                }
                else
                {
                    Send(("cmd", "exitApp"), ("data", ""));
                }
            }
            else if ((key == "Left" || key == "XF86Back") && index > 0)
            {
                Move("notifyPrevPage", index - 1);
            }
            else if (key.Length == 1 && char.IsDigit(key[0]) && key[0] - '1' >= 0 && key[0] - '1' < flow.Count && key[0] - '1' != index)
            {
                Move("notifyJumpPage", key[0] - '1');
            }
        }

        private static void Move(string cmd, int index)
        {
            string prev = current;
            current = flow[index];
            Console.WriteLine($"{AppId}: shows page {current} ({index + 1} of {flow.Count})");
            Send(("cmd", cmd), ("cur", current), ("prev", prev));
        }

        private static void Send(params (string Key, string Value)[] items)
        {
            using var message = new Bundle();
            foreach (var (key, value) in items)
            {
                message.AddItem(key, value);
            }
            Console.WriteLine($"{AppId}: sends " + string.Join(" ", items.Select(i => i.Key == "cmd" ? i.Value : i.Key + "=" + i.Value)));
            port.Send(message, wizardAppId, PortName);
        }

        private static void Close()
        {
            Window.Instance.KeyEvent -= OnKey;
            port.StopListening();
            port = null;
            current = null;
            Console.WriteLine($"{AppId}: closed");
        }

        private static List<string> ParseList(string json) =>
            (json ?? "").Trim('[', ']', ' ').Split(',', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim().Trim('"')).ToList();
    }
}
