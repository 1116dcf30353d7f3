/*
 * Registers itself with FSLogger as an exception-log source and starts a background thread that
 * works in three timed stages. After up to 10 s it lists the TEMP_* files under FSLogger.SSM_PATH,
 * after up to 20 s more it subscribes to application-termination events, and after up to 60 s more
 * it deletes the listed files. Finish sets a flag and releases the semaphore, so a pending wait
 * returns at once and the thread exits at its next check. In develop mode, DebugInfo joins the
 * recorded terminations with the contents of selected /proc files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
	internal class SystemInfo : FSLogger.IExceptionLog
	{
		private List<String> listTerminatedApp = new List<String>();
		/// <summary>
		/// Starts at zero, so each WaitOne in m_Main sleeps for its full timeout unless Finish
		/// releases it.
		/// </summary>
		private Semaphore sem = new Semaphore(0, 50);
		private List<String> listDelFiles = new List<String>();
		private bool finished = false;

		public SystemInfo()
		{
			FSLogger.RegisterException(this);
			Thread thr = new Thread(unused => m_Main());
			thr.Start();
		}

		~SystemInfo()
		{
			Finish();
		}

		public void Finish()
		{
			FSLogger.ErrorC("SystemInfo Finish");
			finished = true;
			sem.Release();
			sem.Release();
			sem.Release();
			ApplicationManager.ApplicationTerminated -= TerminateHandler;
			FSLogger.UnregisterException(this);
		}

		private void TerminateHandler(object sender, ApplicationTerminatedEventArgs arg)
		{
			if (arg.ApplicationRunningContext == null)
			{
				FSLogger.ErrorC("ApplicationRunningContext error");
				return;
			}
			String item = "Terminate:" + FSLogger.CurrentTime() + ":" + "AppId:" + arg.ApplicationRunningContext.ApplicationId + ", pid:" + arg.ApplicationRunningContext.ProcessId + ", " + arg.ApplicationRunningContext.State;
			listTerminatedApp.Add(item);
			// Keeps the 50 newest records; the oldest is dropped when a 51st arrives.
			if (listTerminatedApp.Count > 50)
			{
				listTerminatedApp.RemoveAt(0);
			}
		}

		public String DebugInfo(ref StreamWriter writer)
		{
			// Outside develop mode nothing is collected and an empty string is returned.
			if (!FSSystemProperty.IsDevelopMode)
				return "";

			String info = "";
			foreach (var app in listTerminatedApp)
			{
				info += app + "\n";
			}
			String[] files = Directory.GetFiles("/proc/", "*");
			foreach (var file in files)
			{
				// vd_meminfo is skipped first because its name would otherwise pass the meminfo
				// filter below.
				if (file.Contains("vd_meminfo"))
					continue;
				if (!file.Contains("uptime") && !file.Contains("cpuinfo") && !file.Contains("meminfo") && !file.Contains("mem_usage") && !file.Contains("coredump_in_progress"))
					continue;
				try
				{
					using (StreamReader sr = new StreamReader(file))
					{
						String line = sr.ReadToEnd();
						info += "[" + file + "]\n" + line;
					}
				}
				catch (Exception ex) { FSLogger.DebugC("MESSAGE : " + ex.Message); }
			}

			return info;
		}

		private void m_Main()
		{
			FSThread.SetName("SystemInfo");
			FSLogger.ErrorC("SystemInfo Thread Start");
			sem.WaitOne(10000);
			if (finished)
			{
				FSLogger.ErrorC("SystemInfo thread exit");
				return;
			}

			try
			{
				// Only TEMP_ files present at this point are listed, so files created later are
				// left alone by the final stage.
				String[] files = Directory.GetFiles(FSLogger.SSM_PATH, "TEMP_*");
				foreach (var file in files)
				{
					FileInfo fileinfo = new FileInfo(file);
					if (fileinfo.Exists)
					{
						listDelFiles.Add(file);
					}
				}

			}
			catch (Exception ex) { FSLogger.ErrorC("MESSAGE:" + ex.Message); }

			sem.WaitOne(20000);
			if (finished)
			{
				FSLogger.ErrorC("SystemInfo thread exit");
				return;
			}
			try
			{
				ApplicationManager.ApplicationTerminated += TerminateHandler;

			}
			catch (Exception ex) { FSLogger.ErrorC("MESSAGE:" + ex.Message); }

			sem.WaitOne(60000);
			if (finished)
			{
				FSLogger.ErrorC("SystemInfo thread exit");
				return;
			}
			try
			{
				foreach (var file in listDelFiles)
				{
					FileInfo fileinfo = new FileInfo(file);
					if (fileinfo.Exists)
					{
						FSLogger.DebugC("Remove file : " + file);
						fileinfo.Delete();
					}
				}
			}
			catch (Exception ex) { FSLogger.ErrorC("MESSAGE:" + ex.Message); }
			FSLogger.ErrorC("SystemInfo Thread End");
		}
	}
}
