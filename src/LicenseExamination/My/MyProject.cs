/*
 * Supplies the My objects for this project: the static Computer, Application, User, Forms and
 * WebServices properties each return an object that a ThreadSafeObjectProvider creates on first
 * read. Because the provider keeps its value in a thread-static field, each thread gets its own
 * instances. MyApplication.Main calls Run on MyProject.Application on the starting thread, and
 * OnCreateMainForm reads Forms.MainForm there. MyForms holds one default MainForm, which is
 * rebuilt whenever it is read while null or disposed, and it stops a form type from being created
 * recursively on the same thread.
 */
#pragma warning disable 1591

namespace LicenseExamination.My
{
    
    /// <summary> 
    /// Module MyProject
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute()]
    [global::Microsoft.VisualBasic.HideModuleNameAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
    internal sealed class MyProject {
        
        /// <summary>
        /// Each provider is a distinct closed generic type, so each has its own thread-static slot;
        /// two providers of the same T would share one per-thread instance.
        /// </summary>
        private static readonly ThreadSafeObjectProvider<global::LicenseExamination.My.MyComputer> m_ComputerObjectProvider = new ThreadSafeObjectProvider<global::LicenseExamination.My.MyComputer>();
        
        private static readonly ThreadSafeObjectProvider<global::LicenseExamination.My.MyApplication> m_AppObjectProvider = new ThreadSafeObjectProvider<global::LicenseExamination.My.MyApplication>();
        
        private static readonly ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.User> m_UserObjectProvider = new ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.User>();
        
        private static ThreadSafeObjectProvider<MyForms> m_MyFormsObjectProvider = new ThreadSafeObjectProvider<MyForms>();
        
        private static readonly ThreadSafeObjectProvider<MyWebServices> m_MyWebServicesObjectProvider = new ThreadSafeObjectProvider<MyWebServices>();
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Computer")]
        internal static global::LicenseExamination.My.MyComputer Computer {
            [global::System.Diagnostics.DebuggerHidden()]
            get {
                return global::LicenseExamination.My.MyProject.m_ComputerObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Application")]
        internal static global::LicenseExamination.My.MyApplication Application {
            [global::System.Diagnostics.DebuggerHidden()]
            get {
                // Main reads this on the starting thread and calls Run on it; reading Application
                // from another thread yields a different, newly constructed MyApplication, not the
                // running one.
                return global::LicenseExamination.My.MyProject.m_AppObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.User")]
        internal static global::Microsoft.VisualBasic.ApplicationServices.User User {
            [global::System.Diagnostics.DebuggerHidden()]
            get {
                return global::LicenseExamination.My.MyProject.m_UserObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Forms")]
        internal static global::LicenseExamination.My.MyProject.MyForms Forms {
            [global::System.Diagnostics.DebuggerHidden()]
            get {
                // This is per thread as well, so a worker thread reading Forms.MainForm gets its
                // own MainForm rather than the one the application shows.
                return global::LicenseExamination.My.MyProject.m_MyFormsObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.WebServices")]
        internal static global::LicenseExamination.My.MyProject.MyWebServices WebServices {
            [global::System.Diagnostics.DebuggerHidden()]
            get {
                return global::LicenseExamination.My.MyProject.m_MyWebServicesObjectProvider.GetInstance;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::Microsoft.VisualBasic.MyGroupCollectionAttribute("System.Windows.Forms.Form", "Create__Instance__", "Dispose__Instance__", "My.MyProject.Forms")]
        internal sealed class MyForms {
            /// <summary>
            /// Holds the form types whose constructors are currently running on this thread. It is
            /// created on first use and keyed by Type with null values, so a nested request for the
            /// same type can be detected.
            /// </summary>
            [global::System.ThreadStaticAttribute()]
            private static global::System.Collections.Hashtable m_FormBeingCreated;
            
            /// <summary>
            /// Because this is a field, it can be passed by ref to Dispose__Instance__, which
            /// clears it.
            /// </summary>
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public MainForm m_MainForm;
            
            /// <summary>
            /// Always returns true, so inside the exception filter it records the exception through
            /// ProjectData.SetProjectError as a side effect and leaves the catch decision to the
            /// InnerException test.
            /// </summary>
            private static bool SetProjectError(global::System.Exception exception) {
                global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(exception);
                return true;
            }
            
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            private static T Create__Instance__<T>(T Instance) where T : global::System.Windows.Forms.Form, new() {
                if (((Instance == null) 
                            || Instance.IsDisposed)) {
                    if ((m_FormBeingCreated != null)) {
                        if (m_FormBeingCreated.ContainsKey(typeof(T))) {
                            // Reached when the constructor of T, directly or indirectly, reads its
                            // own default instance on this thread, which would otherwise recurse
                            // without end.
                            throw new global::System.InvalidOperationException(global::Microsoft.VisualBasic.CompilerServices.Utils.GetResourceString("WinForms_RecursiveFormCreate", new string[0]));
                        }
                    }
                    else {
                        m_FormBeingCreated = new global::System.Collections.Hashtable();
                    }
                    // The marker is added before construction and removed in the finally block, so
                    // it is cleared even when the constructor throws, and a later read can try
                    // again.
                    m_FormBeingCreated.Add(typeof(T), null);
                    try {
                        return new T();
                    }
                    catch (global::System.Reflection.TargetInvocationException ex) when (SetProjectError(ex) && ex.InnerException != null) {
                        // Only a TargetInvocationException that has an inner exception is
                        // rewrapped; the new InvalidOperationException carries the inner message
                        // and keeps the inner exception. Without an inner exception the filter is
                        // false and the exception propagates unchanged, though it was still
                        // recorded.
                        throw new global::System.InvalidOperationException(global::Microsoft.VisualBasic.CompilerServices.Utils.GetResourceString("WinForms_SeeInnerException", new string[] {
                                    ex.InnerException.Message}), ex.InnerException);
                    }
                    finally {
                        m_FormBeingCreated.Remove(typeof(T));
                    }
                }
                else {
                    return Instance;
                }
            }
            
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            private void Dispose__Instance__<T>(ref T instance) where T : global::System.Windows.Forms.Form {
                // Only reached from the MainForm setter when the stored form is non-null and the
                // new value is null, so instance is not null here; clearing it by ref makes the
                // next getter call create a fresh form.
                instance.Dispose();
                instance = null;
            }
            
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public MyForms() {
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override bool Equals(object o) {
                return base.Equals(global::System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(o));
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override int GetHashCode() {
                return base.GetHashCode();
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            internal new global::System.Type GetType() {
                return typeof(global::LicenseExamination.My.MyProject.MyForms);
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override string ToString() {
                return base.ToString();
            }
            
            /// <summary>
            /// The getter writes the result back, so the same form is returned until it is
            /// disposed. The setter ignores a value equal to the stored one, disposes and clears
            /// the stored form when given null, and throws ArgumentException for any other form;
            /// for example, setting null twice disposes once and then does nothing.
            /// </summary>
            public MainForm MainForm {
                get {
                    this.m_MainForm = Create__Instance__(this.m_MainForm);
                    return this.m_MainForm;
                }
                set {
                    if ((value != this.m_MainForm)) {
                        if ((value != null)) {
                            throw new global::System.ArgumentException("Property can only be set to Nothing");
                        }
                        this.Dispose__Instance__<MainForm>(ref this.m_MainForm);
                    }
                }
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::Microsoft.VisualBasic.MyGroupCollectionAttribute("System.Web.Services.Protocols.SoapHttpClientProtocol", "Create__Instance__", "Dispose__Instance__", "")]
        internal sealed class MyWebServices {
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override bool Equals(object o) {
                return base.Equals(global::System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(o));
            }
            
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override int GetHashCode() {
                return base.GetHashCode();
            }
            
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            internal new global::System.Type GetType() {
                return typeof(global::LicenseExamination.My.MyProject.MyWebServices);
            }
            
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public override string ToString() {
                return base.ToString();
            }
            
            /// <summary>
            /// These helpers are simpler than the form ones: creation checks only for null, with no
            /// disposed check, and release only resets the reference to default without disposing
            /// it.
            /// </summary>
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            private static T Create__Instance__<T>(T instance) where T : new() {
                if ((instance == null)) {
                    return new T();
                }
                else {
                    return instance;
                }
            }
            
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            private void Dispose__Instance__<T>(ref T instance) {
                instance = default(T);
            }
            
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public MyWebServices() {
            }
        }
        
        [global::System.Runtime.InteropServices.ComVisible(false)]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal sealed class ThreadSafeObjectProvider<T>
          where T : new() {
            /// <summary>
            /// ThreadStatic on a static field of a generic class gives one slot per T per thread;
            /// it starts as default on every thread, so each thread builds its own instance on
            /// first read.
            /// </summary>
            [global::System.ThreadStaticAttribute()]
            private static T m_ThreadStaticValue;
            
            /// <summary>
            /// Constructs the value lazily on first read; no lock is taken because no other thread
            /// can see this thread's slot.
            /// </summary>
            internal T GetInstance {
                [global::System.Diagnostics.DebuggerHiddenAttribute()]
                get {
                    if ((m_ThreadStaticValue == null)) {
                        m_ThreadStaticValue = new T();
                    }
                    return m_ThreadStaticValue;
                }
            }
            
            [global::System.Diagnostics.DebuggerHiddenAttribute()]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public ThreadSafeObjectProvider() : 
                    base() {
            }
        }
    }
}

#pragma warning restore 1591
