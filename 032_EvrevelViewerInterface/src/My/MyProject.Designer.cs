using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace EvrevelViewerInterface.My
{
	[System.CodeDom.Compiler.GeneratedCode("MyTemplate", "10.0.0.0")]
	[HideModuleName]
	internal static class MyProject
	{
		private static readonly ThreadSafeObjectProvider<MyComputer> m_ComputerObjectProvider = new ThreadSafeObjectProvider<MyComputer>();
		private static readonly ThreadSafeObjectProvider<MyApplication> m_AppObjectProvider = new ThreadSafeObjectProvider<MyApplication>();
		private static readonly ThreadSafeObjectProvider<Microsoft.VisualBasic.ApplicationServices.User> m_UserObjectProvider = new ThreadSafeObjectProvider<Microsoft.VisualBasic.ApplicationServices.User>();
		private static readonly ThreadSafeObjectProvider<MyWebServices> m_MyWebServicesObjectProvider = new ThreadSafeObjectProvider<MyWebServices>();

		[HelpKeyword("My.Computer")]
		internal static MyComputer Computer {
			[DebuggerHidden()]
			get {
				return m_ComputerObjectProvider.GetInstance;
			}
		}
		[HelpKeyword("My.Application")]
		internal static MyApplication Application {
			[DebuggerHidden()]
			get {
				return m_AppObjectProvider.GetInstance;
			}
		}
		[HelpKeyword("My.User")]
		internal static Microsoft.VisualBasic.ApplicationServices.User User {
			[DebuggerHidden()]
			get {
				return m_UserObjectProvider.GetInstance;
			}
		}
		[HelpKeyword("My.WebServices")]
		internal static MyWebServices WebServices {
			[DebuggerHidden()]
			get {
				return m_MyWebServicesObjectProvider.GetInstance;
			}
		}

		[MyGroupCollection("System.Web.Services.Protocols.SoapHttpClientProtocol", "Create__Instance__", "Dispose__Instance__", "")]
	    [EditorBrowsable(EditorBrowsableState.Never)]
		internal sealed class MyWebServices
		{
			[DebuggerHidden()]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override bool Equals(object o)
			{
				return base.Equals(RuntimeHelpers.GetObjectValue(o));
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			[DebuggerHidden()]
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			[DebuggerHidden()]
			internal new Type GetType()
			{
				return typeof(MyWebServices);
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			[DebuggerHidden()]
			public override string ToString()
			{
				return base.ToString();
			}
			[DebuggerHidden()]
			private static T Create__Instance__<T>(T instance) where T : new()
			{
				if (instance == null)
				{
					return new T();
				}
				else
				{
					return instance;
				}
			}
			[DebuggerHidden()]
			private void Dispose__Instance__<T>(ref T instance)
			{
				instance = default(T);
			}
			[DebuggerHidden()]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public MyWebServices()
			{
			}
		}

        // Threadsichere Objektinitialisierung anhand eines Muster
        // nach Kontext
        [ComVisible(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal sealed class ThreadSafeObjectProvider<T>
		where T : new ()
		{
			private readonly Microsoft.VisualBasic.MyServices.Internal.ContextValue<T> m_Context;

			internal T GetInstance
			{
				[DebuggerHidden()]
				get
				{
					T Instance = m_Context.Value;
					if (Instance == null)
					{
						Instance = new T();
						m_Context.Value = Instance;
					}
					return Instance;
				}
			}

			[DebuggerHidden()]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public ThreadSafeObjectProvider()
			{
				m_Context = new Microsoft.VisualBasic.MyServices.Internal.ContextValue<T>();
			}
		}
	}
}
