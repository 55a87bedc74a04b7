/*
 * Manages one shared client connection to a remote SA server over .NET Remoting TCP, with the
 * server name and port read from the current user's registry. GetRemoteSA registers a TCP client
 * channel and the activated client type, creates the remote wrapper and calls RegisterClient. Each
 * result stored in RemoteSAErrorInfo reads the remote object's lease, and its remaining time goes
 * to SetSATimeSpan. That setter reports availability through the UIToolbarUpdate delegate and arms
 * a thread-pool wait that reports the server as unavailable when the time runs out. On failure the
 * code shows a message box, clears the connection state and unregisters the channel.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using Microsoft.Win32;
using System.Runtime.Remoting.Channels.Tcp;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Remoting.Lifetime;
using SADesigner;
using SAService;


namespace SADesigner
{
    /// <summary>
    /// Callers get the shared instance through Initialize, because the constructor is private.
    /// </summary>
    public class SANetworkManager
    {
        /// <summary>
        /// Value of SAServiceResult.iError that marks a successful remote call.
        /// </summary>
        private const int IME_OK = 0;
        private const int IME_ERROR = -1;

        #region --- private members ---
        
        private string strServerName;
        private string strServerPort;
        /// <summary>
        /// Set once the activated client type has been registered and never reset, so later
        /// sessions create the remote object at the address from that first registration.
        /// </summary>
        private bool bRegistered;

        #endregion --- private members ---

        #region --- private variables ---

        /// <summary>
        /// Shared instance created by Initialize; several instance members go through it instead of
        /// this, so Initialize must run first.
        /// </summary>
        private static SANetworkManager _networkManager = null; 
        private SAVisioNetworkWrapper _remoteSAObject = null;
        private SAServiceResult _remoteSAErrorInfo = null;
        private bool _isSAAvailable = false;
        /// <summary>
        /// Set to true when the remote object reports no lease, and after construction it is never
        /// set back to false. While it is true and SA is available, a zero lease time counts as
        /// "never expires" instead of "expired".
        /// </summary>
        private bool _SAServerInfiniteTimeOut;

        /// <summary>
        /// Remaining lease time, also used as the timeout of the registered wait.
        /// </summary>
        TimeSpan _SARemTimeSpan = new TimeSpan();
        /// <summary>
        /// The event is only waited on, so the registered wait ends by timing out and works as a
        /// countdown timer.
        /// </summary>
        AutoResetEvent ev = null;
        RegisteredWaitHandle handle = null;

        #endregion --- private variables ---

        #region --- delegate definition ---

        /// <summary>
        /// Receives true when the toolbar should show the server as running and false otherwise.
        /// </summary>
        public delegate void SAServerUIUpdate(bool SARunningServer);

        #endregion --- delegate definition ---

        #region --- public variablee ---

        /// <summary>
        /// Called directly with no null check, so it must be assigned before any lease time is set.
        /// It is also called from a thread-pool thread when the countdown ends.
        /// </summary>
        public SAServerUIUpdate UIToolbarUpdate;

        #endregion --- public variablee ---


        #region --- Properties ---

        public string ServerName
        {
            get
            {
                return strServerName;
            }
            set
            {
                strServerName = value;
            }
        }
        public string ServerPort
        {
            get
            {
                return strServerPort;
            }
            set
            {
                strServerPort = value;
            }
        }

        /// <summary>
        /// CreateSubKey opens the key, or creates it if it is missing; values that are missing
        /// become empty strings.
        /// </summary>
        private SANetworkManager()
    	{
            RegistryKey SARegistryProcIntKey = Registry.CurrentUser.CreateSubKey(@"Software\Elvator\SAProcessIntegrator");
            _remoteSAObject = null;
            _isSAAvailable = false;
            _remoteSAErrorInfo = null;
            strServerName = "";
            strServerPort = "";
            _SARemTimeSpan = TimeSpan.Zero;
            _SAServerInfiniteTimeOut = false;

            strServerName = SARegistryProcIntKey.GetValue("PROCESSINTEGRATOR_SERVER_NAME", (String.Empty)).ToString();
            strServerPort = SARegistryProcIntKey.GetValue("PROCESSINTEGRATOR_SERVER_PORT", (String.Empty)).ToString();
            SARegistryProcIntKey.Close();
            bRegistered = false;
    	}

        /// <summary>
        /// Returns the one shared instance and creates it on the first call. An exception from the
        /// constructor, such as a registry failure, is rethrown.
        /// </summary>
        public static SANetworkManager Initialize()
        {
            try
            {
                if (_networkManager == null)
                {
                    _networkManager = new SANetworkManager();
                    return _networkManager;
                }
                else
                   return _networkManager;
            }
            catch (Exception)
            {

                throw;
            }
        }

        #endregion --- Properties ---

        public SAVisioNetworkWrapper RemoteSAObject
        {
            get { return _remoteSAObject; }
        }
        public SAServiceResult RemoteSAErrorInfo
        {
            get { return _remoteSAErrorInfo; }
            // Storing a result restarts the lease countdown, so every remote call whose result is
            // assigned here (RegisterClient, CheckSARunning) refreshes the toolbar state and the
            // timer.
            set
            {
                _remoteSAErrorInfo = value;
                this.SetSATimeSpan = GetRemotingLifeTimeService();
            }
        }
        public bool IsSAAvailable
        {
            get { return _isSAAvailable; }
            set
            {
                _isSAAvailable = value;
            }
        }

        /// <summary>
        /// Returns the remaining time of an active lease and zero in every other case; a null lease
        /// also sets the infinite-timeout flag. Example: an active lease with 4 minutes left
        /// returns 4:00 and arms a 4-minute countdown, while a null lease returns zero with the
        /// flag set.
        /// </summary>
        public TimeSpan GetRemotingLifeTimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease = null;
            lease = (System.Runtime.Remoting.Lifetime.ILease)this.RemoteSAObject.GetLifetimeService();
            if (lease == null && _SAServerInfiniteTimeOut == false)
                 _SAServerInfiniteTimeOut = true;
           
            if (lease != null && lease.CurrentState == LeaseState.Active)
            {
                return lease.CurrentLeaseTime;
            }
            return TimeSpan.Zero;
        
        }

        /// <summary>
        /// Setting a value reports the state and arms the countdown. Zero with the infinite flag
        /// set and SA available reports true and returns early, without storing the value or
        /// rearming. Any other zero reports false, stores zero and arms a zero timeout, so the
        /// callback fires at once and reports false again. A non-zero value reports true and arms a
        /// countdown of that length.
        /// </summary>
        public TimeSpan SetSATimeSpan
        {
            get { return _SARemTimeSpan; }
            set
            {
                if (value == TimeSpan.Zero)
                {
                    if (_SAServerInfiniteTimeOut == true && _isSAAvailable == true)
                    {
                        UIToolbarUpdate(true);
                        return;
                    }
                    else
                        UIToolbarUpdate(false);
                }
                else
                    UIToolbarUpdate(true);

               _SARemTimeSpan = value;

                if (handle != null)
                {
                    // Removes the previous wait so that only one countdown is ever pending.
                    handle.Unregister(null);
                }
                if (ev == null)
                {
                    ev = new AutoResetEvent(false);
                }
                // The callback's bool argument is true when the timeout ran out. The wait repeats,
                // but FireSANotAvailable unregisters it, so each arming fires at most once.
                handle = ThreadPool.RegisterWaitForSingleObject(ev, (state, activated) => FireSANotAvailable(state, activated), "SomeState", _SARemTimeSpan, false);
            }
        }

        /// <summary>
        /// Exposes the current wait registration so callers can cancel it or replace it.
        /// </summary>
        public RegisteredWaitHandle HANDLE
        {
            get { return handle; }
            set
            {
                handle = value;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the lease time has passed: it greys out the server in
        /// the toolbar and stops further callbacks.
        /// </summary>
        private void FireSANotAvailable(object state,bool activated)
        {
            UIToolbarUpdate(false);
            if (handle != null)
            {
                handle.Unregister(null);
            }
        }

        /// <summary>
        /// Makes sure a registered remote session exists. An existing object is reused while
        /// ChecksessionValid confirms it; otherwise the object is rebuilt from the registry
        /// settings and RegisterClient is called on it.
        /// </summary>
        public void GetRemoteSA()
        {
            System.Boolean bClientRegistered =false;
            // "tcp" is the default name of TcpClientChannel, so this finds a channel that an
            // earlier call registered.
            TcpClientChannel channel=(TcpClientChannel)ChannelServices.GetChannel("tcp");


            // A stale session is dropped and its channel unregistered, so the block below builds a
            // new object.
            if (this._remoteSAObject != null)
            {
                bool isSessionValid = true;
                isSessionValid = ChecksessionValid();
                if (isSessionValid == false)
                {
                    ChannelServices.UnregisterChannel(channel);
                    this._remoteSAObject = null;
                }
            }

            try
            {
                if (this._remoteSAObject == null)
                {
                    // Create a new TCP client
                    channel = (TcpClientChannel)ChannelServices.GetChannel("tcp");
                    if (channel == null)
                    {
                        channel = new TcpClientChannel();
                        ChannelServices.RegisterChannel(channel, false);
                    }
                    string conString = getRemoteSAConnectionString();
                    // When no settings are found, the user is shown the configuration form and the
                    // settings are read once more; if they are still missing, the code gives up
                    // below.
                    if (conString == null)
                    {
                        MessageBox.Show("SA Process Integrator Server needs to be configured.", "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        ConfigurationForm configurationForm=new  ConfigurationForm();
                        configurationForm.ShowDialog();
                        conString = getRemoteSAConnectionString();
                    }
                    if (conString != null)
                    {
                        if (!bRegistered)// To avoid client registering the remote type more than once across multiple sessions
                        {
                            RemotingConfiguration.RegisterActivatedClientType(typeof(SAVisioNetworkWrapper), conString);
                            bRegistered = true;
                        }

                        // Because the type is registered as client-activated, new creates the
                        // instance on the server at the registered address.
                        this._remoteSAObject = new SAVisioNetworkWrapper();
                    }
                    else
                    {
                        this._remoteSAObject = null;
                        _isSAAvailable = false;
                        ChannelServices.UnregisterChannel(channel);
                        return;
                    }
                }

                if (this._remoteSAErrorInfo == null)
                {
                    this._remoteSAErrorInfo = new SAServiceResult();
                }
                try
                {
                    // Set before the call because the RemoteSAErrorInfo setter needs it: with no
                    // lease, a zero time shows the server as running only while this is true.
                    _isSAAvailable = true;
                    // strOutput carries the text of a Boolean. Text that Boolean.Parse rejects
                    // throws FormatException, which ends up in the general handler below.
                    _networkManager.RemoteSAErrorInfo = _remoteSAObject.RegisterClient();
                    if (_remoteSAErrorInfo.iError == IME_OK && _remoteSAErrorInfo.strOutput != "")
                        bClientRegistered = System.Boolean.Parse(_remoteSAErrorInfo.strOutput);
                    else
                    {
                        bClientRegistered = false;
                        _isSAAvailable = false;
                    }

                    if (!bClientRegistered)
                    {
                        string strMessage = "Connection to SA server failed.";
                        if (this._remoteSAErrorInfo.strerrormessage != "")
                        {
                            strMessage = this._remoteSAErrorInfo.strerrormessage;
                        }
                        MessageBox.Show(strMessage, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this._remoteSAObject = null;
                        _isSAAvailable = false;
                        // A zero time here reports the server as unavailable and arms an immediate
                        // callback.
                        this.SetSATimeSpan = TimeSpan.Zero;
                        ChannelServices.UnregisterChannel(channel);
                    }
                }
                catch (RemotingException)
                {
                    
                    // A remoting failure during registration is treated as an expired server
                    // session.
                    _networkManager.IsSAAvailable = false;
                    _networkManager.SetSATimeSpan = TimeSpan.Zero;
                
                    MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. " +
                        "Please reopen the online encyclopedia to start a new session.", "SA Process Integrator", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    ChannelServices.UnregisterChannel(channel);
                    // Also cleared directly, because the setter may return before it stores the
                    // zero.
                    this._SARemTimeSpan = TimeSpan.Zero;
                    return;
                }
                catch (Exception exlevel1)
                {
                    MessageBox.Show(exlevel1.Message, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this._remoteSAObject = null;
                    _isSAAvailable = false;
                    ChannelServices.UnregisterChannel(channel);
                    this._SARemTimeSpan = TimeSpan.Zero;
                    return;
                }
            }
            catch (SocketException e)
            {
                string strMessage = e.Message;
                // Two socket error codes get their own messages, naming the server from the
                // registry; any other code keeps the exception's own text.
                if (e.ErrorCode == 11001)
                {
                    strMessage = "SA server " + strServerName + " cannot be reached on the network";
                }
                if (e.ErrorCode == 10061)
                {
                    strMessage = "No connection could be made because the target machine actively refused it.\n " +
                                    "This could happen if SA Process Integrator server is down or a firewall is blocking access. " + strServerName;
                }
                MessageBox.Show(strMessage, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this._remoteSAObject = null;
                _isSAAvailable = false;
                ChannelServices.UnregisterChannel(channel);
                this._SARemTimeSpan = TimeSpan.Zero;
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _networkManager.SetSATimeSpan = TimeSpan.Zero;                
                MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. " +
                    "Please reopen the online encyclopedia to start a new session.", "SA Process Integrator", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                ChannelServices.UnregisterChannel(channel);
                this._SARemTimeSpan = TimeSpan.Zero;
            }
            catch (Exception)
            {
                // Cleans up the channel and the lease time, then lets the caller handle the
                // unexpected failure.
                ChannelServices.UnregisterChannel(channel);
                this._SARemTimeSpan = TimeSpan.Zero;
                throw;
            }

        }

        /// <summary>
        /// Returns the server's parsed answer only while SA is marked available, and false
        /// otherwise. The remote call goes through RemoteSAErrorInfo, so it also restarts the lease
        /// countdown. Only RemotingException is caught here; a parse failure reaches the caller.
        /// </summary>
        public bool ChecksessionValid()
        {
            try
            {
                if (_networkManager.IsSAAvailable == true)
                {
                    _networkManager.RemoteSAErrorInfo = _networkManager.RemoteSAObject.CheckSARunning();
                    if (_networkManager.RemoteSAErrorInfo.iError == IME_OK && _networkManager.RemoteSAErrorInfo.strOutput != "")
                        return System.Boolean.Parse(_networkManager.RemoteSAErrorInfo.strOutput);
                    else
                    {
                        _networkManager.IsSAAvailable = false;
                        return false;
                    }

                }
            }
            catch (RemotingException)
            {
                _networkManager.IsSAAvailable = false;
                _SARemTimeSpan = TimeSpan.Zero;
                return false;
            }
            return false;
        }

        private string getRemoteSAConnectionString()
        {
            RegistryKey SARegistryProcIntKey = null;
            string configFilePath;
            try
            {
                SARegistryProcIntKey = Registry.CurrentUser.CreateSubKey(@"Software\Elvator\SAProcessIntegrator");

                configFilePath = SARegistryProcIntKey.GetValue("PROCESSINTEGRATOR_OFFLINE_ROOT", (String.Empty)).ToString();
                // With an empty root value the path becomes "\ProcessIntegratorConfiguration.xml",
                // at the root of the current drive.
                configFilePath += @"\ProcessIntegratorConfiguration.xml";
                //Check to see if config file exists
                if (!System.IO.File.Exists(configFilePath))
                {
                    string stMsg = "Configuration file containing SA Server credentials is missing.";
                    MessageBox.Show(stMsg, "SA Process Integrator", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return null;
                }
                // Reading the values again updates the fields, so later error messages use the
                // current server name.
                strServerName = SARegistryProcIntKey.GetValue("PROCESSINTEGRATOR_SERVER_NAME", String.Empty).ToString();
                if (strServerName == null || strServerName == "")
                {
                    return null;
                }
                strServerPort = SARegistryProcIntKey.GetValue("PROCESSINTEGRATOR_SERVER_PORT", String.Empty).ToString();
                if (strServerPort == null || strServerPort == "")
                {
                    return null;
                }
                return "tcp://" + strServerName + ":" + strServerPort + "/SAServer";
            }
            catch (Exception)
            {

                throw;
            }
            finally
            {
                // Runs on every return path, including the early null returns, so the key is
                // always closed.
                if (SARegistryProcIntKey != null)
                {
                    SARegistryProcIntKey.Close();
                }
            }
        }
    }
}
