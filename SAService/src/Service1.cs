/*
 * Runs a Windows service that sets up .NET Remoting from the assembly's own .config file,
 * registers a tracking handler and answers UDP discovery queries on a background thread. OnStart
 * must run first because it sets strConfigurationFile, which ListeningMethod reads to find its
 * port in the 'SAServer' channel element. Discovery therefore listens on the same port number as
 * the remoting channel. OnStop undoes the startup steps by unregistering the handler, aborting the
 * thread and closing the socket. The file also defines a serializable result type and a holder for
 * an SAapplication object.
 */
namespace SAService
{
    using System;
    using System.Diagnostics;
    using System.ServiceProcess;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.Remoting;
    
    using System.Runtime.Remoting.Services;
    using SAWrapper;
    using System.Xml;

    using System.Net.Sockets;
    using System.Net;
    using System.Threading;
    using System.Text;
    
    /// <summary>
    /// Holds one SAapplication reference through a get/set property with no checks.
    /// </summary>
    internal class SAClientCredentials
    {
        private SAapplication mySAApp;

        public SAapplication SAAppObject
        {
            get
            {
                return mySAApp;
            }
            set
            {
                mySAApp = value;
            }
        }
    }

    /// <summary>
    /// Marked serializable so instances can be passed by value across a remoting boundary.
    /// </summary>
    [Serializable]
    public class SAServiceResult
    {
        public int iError;
        public string strerrormessage;
        public string strOutput;

        public SAServiceResult()
        {
        }
    }

    public class Service1 : System.ServiceProcess.ServiceBase
    {
        private SAService.SATrackingHandler TrackHandler;
        private Thread ListeningThread;
        private Socket ListeningSocket;
        private string strConfigurationFile;

        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        public Service1()
        {

            // この呼び出しはコンポーネント デザイナで必要です。
            InitializeComponent();

        }

        /// <summary>
        /// サービスが開始されたときにデバッガで実行される
        /// キーボード入力待ちのデーモン コードがあります。
        /// </summary>
        protected override void OnStart(string[] args)
        {
            // リモートオブジェクトを初期化する．
            Assembly ass = Assembly.GetAssembly(this.GetType());
            // The path is the executable's own path plus ".config", which is the standard
            // application configuration file.
            strConfigurationFile = ass.Location;
            strConfigurationFile += ".config";
            // The false argument turns off the ensureSecurity option, and the call loads the
            // channels and remoted objects declared in that file.
            RemotingConfiguration.Configure(strConfigurationFile, false);

            // Consoleの代わり！
            TrackHandler = new SAService.SATrackingHandler();
            // The handler is notified when objects in this process are marshaled, unmarshaled or
            // disconnected.
            TrackingServices.RegisterTrackingHandler(TrackHandler);

            //クライアント探査を処理するスレッド
            ListeningThread = new Thread(new ThreadStart(ListeningMethod));
            // A background thread does not keep the process alive once the service is stopped.
            ListeningThread.IsBackground = true;
            ListeningThread.Start();            

            Console.ReadLine();
        }

        //クライアント探査を応じるメソッド        
        public void ListeningMethod()
        {
            // If the channel node is missing, the value stays -1 and the IPEndPoint constructor
            // below throws, so the config file must declare that channel.
            int iPort = -1;
            lock (this)
            {
                //XmlDocument作成
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(strConfigurationFile);
                //ノード取得
                string strSelectPortXPath = "//configuration/system.runtime.remoting/application[@name='SAServer']/channels/channel[@name='SAServer']";
                XmlNode xmlNode = xmldoc.SelectSingleNode(strSelectPortXPath);

                if (xmlNode != null)
                {
                    //属性値取得
                    string strResult = xmlNode.Attributes["port"].Value;

                    ////値取得
                    iPort = Int32.Parse(strResult);
                }
            }
            
            //ソケットを作成する
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            ListeningSocket = socket;

            //ソケットをポートにバインドする
            IPEndPoint localEP = new IPEndPoint(IPAddress.Any, iPort);
            // Binding to IPAddress.Any receives queries arriving on any local IPv4 interface.
            socket.Bind(localEP);

            while (true)
            {
                //データを受信するためのByte型配列を作る
                byte[] buf = new byte[1024];

                //探査用データ
                string strInitData = "SA Process Integrator Client: SAService Query";
                //返事用データ
                string strReturnData = "SA Process Integrator Server: SAService Responding";

                //受信したデータの送信元が入る変数
                IPEndPoint fromEP = new IPEndPoint(IPAddress.Any, 0);
                EndPoint fromEPAny = fromEP;

                ASCIIEncoding encoding = new ASCIIEncoding();
                
                //受け取ったメッセージ格納用変数
                string data = string.Empty;

                byte[] bytData = encoding.GetBytes(strReturnData);
                try
                {
                    // This call blocks until a datagram arrives and overwrites fromEPAny with the
                    // sender's address, which is where the reply goes.
                    socket.ReceiveFrom(buf, ref fromEPAny);

                    // Only as many bytes as the query text has are compared, so extra trailing
                    // bytes still match. A shorter datagram leaves zero bytes in the new buffer
                    // and fails the comparison.
                    data = encoding.GetString(buf, 0, strInitData.Length);

                    if (data == strInitData)
                    {
                        //返事を送信する
                        socket.SendTo(bytData, fromEPAny);
                    }
                }
                catch (SocketException)
                {
                    //探査元のポートが閉じていても (接続リセット) 待ち受けを続ける
                }
            }

        }


        /// <summary>
        /// オブジェクトが破壊すべきであることを示す信号が、サービス
        /// から送られたときに実行されます。
        /// </summary>
        protected override void OnStop()
        {
            TrackingServices.UnregisterTrackingHandler(TrackHandler);
            if (ListeningThread != null)
            {
                // The receive loop has no exit condition, so the thread only ends when it is
                // aborted from here.
                ListeningThread.Abort();
            }
            if (ListeningSocket != null)
            {
                ListeningSocket.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // Service1
            // 
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";

        }
    }
}
