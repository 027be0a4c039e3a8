/*
 * Wraps one Photon UDP peer for a Unity client. Connect creates the peer with this object as its
 * listener, and the owner must keep calling Service so the peer hands status changes to
 * OnStatusChanged and server events to OnEvent. OnStatusChanged keeps peer, serverConnected and
 * connecting in step with the link. It also starts encryption once connected and turns failures
 * and drops into handleConnectionFailed or handleDisconnectedFromServer. OnEvent maps each known
 * event code to one C# event by unboxing numbered parameters into typed arguments, and holds a
 * login reply under encryptionLock until EncryptionEstablished is reported. A sender thread,
 * started by the first instance constructed, flushes outgoing commands while connected, paced by
 * the shared counter PhotonGlobal.NeedBgThread.
 */
using UnityEngine;
using System;
using System.Threading;
/**
 * \brief Photon Service for Connecting and dealing data with Photon Server
 */
public class PhotonService :	ExitGames.Client.Photon.IPhotonPeerListener 

{   
 
		/// <summary>
		/// Replaced by each Connect call and set to null by the status cases that end the link.
		/// Disconnect and Service check it for null, and the sender thread reads it into a local
		/// before use.
		/// </summary>
		protected ExitGames.Client.Photon.PhotonPeer peer;
		/// <summary>
		/// True from the Connect status until a status that ends the link. The sender thread only
		/// sends while it is true, and OnEvent holds a login reply while it is false.
		/// </summary>
		protected bool serverConnected = false;
        /// <summary>
        /// Set by Connect and cleared when an outcome arrives. TimeoutDisconnect reads it to tell a
        /// failed attempt from a lost link.
        /// </summary>
        protected bool connecting = false;
        /// <summary>
        /// Holds only the latest message handed to DebugReturn; each call overwrites the previous
        /// one.
        /// </summary>
        protected string debugMessage = string.Empty;
        /// <summary>
        /// Marks a login reply that OnEvent held back, whose value sits in loginDataRequestedBool.
        /// Both fields are read and written only inside lock (encryptionLock).
        /// </summary>
        private bool isLoginDataRequested = false;
        private bool loginDataRequestedBool = false;
        /// <summary>
        /// True from the Connect status, when EstablishEncryption is called, until
        /// EncryptionEstablished. While it is true, a login reply is held instead of delivered.
        /// </summary>
        private bool encrypting = false;
        /// <summary>
        /// Because SetThread is static, only the first instance constructed starts a thread. That
        /// thread runs this instance's PhotonBackgroundOutGoing, so it watches only this instance's
        /// serverConnected and peer fields. Instances built later get no sender thread of their
        /// own.
        /// </summary>
        public PhotonService()
        {
            if (!SetThread)
            {
                photonBg = new Thread(PhotonBackgroundOutGoing);
                photonBg.Start();
                SetThread = true;
            }
        }
        /// <summary>
        /// Static, so every instance built after the first sees it set and starts no thread.
        /// </summary>
        static bool SetThread = false;
        /// <summary>
        /// Static lock shared by the status and event callbacks. It keeps encrypting,
        /// isLoginDataRequested and loginDataRequestedBool consistent as a group, so a held flag is
        /// never seen without its value.
        /// </summary>
        static private System.Object encryptionLock = new System.Object();
        /// <summary>
        /// Set only on the instance whose constructor started the thread.
        /// </summary>
        Thread photonBg;
        /// <summary>
        /// Wakes every 200 ms and only calls SendOutgoingCommands. Incoming commands and the
        /// listener callbacks still depend on Service being called. The loop exits once
        /// PhotonGlobal.EndGame is true.
        /// </summary>
        private void PhotonBackgroundOutGoing()
        {
            while (!PhotonGlobal.EndGame)
            {
                if (serverConnected)
                {
                    // PhotonGlobal.NeedBgThread only goes up here, one step per 200 ms tick while
                    // connected. Starting from 0, it reaches 5 after five ticks, about one second,
                    // and from then on every tick sends until something else lowers it.
                    // The peer is read once, as a disconnect status on the main thread may clear
                    // the field between the check and the send.
                    ExitGames.Client.Photon.PhotonPeer sender = peer;
                    if (PhotonGlobal.NeedBgThread >= 5)
                        if (sender != null)
                            sender.SendOutgoingCommands();
                    PhotonGlobal.NeedBgThread++;
                }
                // Sleeps on every pass, connected or not, so when idle the loop only wakes once
                // per 200 ms to check the flags.
                Thread.Sleep(200);
            }
        }
        #region Thread Events
        /// <summary>
        /// Current peer for outside callers. It is null before the first Connect and after any
        /// status case that clears it.
        /// </summary>
        public ExitGames.Client.Photon.PhotonPeer nflPeer { get { return peer; } }
		/// <summary>
		/// Stays true during encryption setup, so true here does not mean a login reply can already
		/// be delivered.
		/// </summary>
		public bool nflServerConnection { get { return serverConnected; } }
		/// <summary>
		/// Only the last DebugReturn message; the debug level is not kept.
		/// </summary>
		public string nflDebugMessage{get{return debugMessage;}}
	
		#endregion
		#region Methods
		//Connect to Server with IP addr, port, & Server Name
        public void Connect(string IP, int Port, string ServerName)
        {
            try
            {
                // Builds the address as host:port; for example IP "host" and Port 5055 give
                // "host:5055". ServerName goes to the peer as the application name.
                string connectTo = IP + ":" + Port.ToString();
                // Set before the peer exists, so a TimeoutDisconnect during this attempt is
                // reported through handleConnectionFailed rather than as a lost link.
                connecting = true;
                // Each call makes a fresh UDP peer with this object as listener and replaces the
                // field. The sender thread rereads the field on every tick, so it picks up the new
                // peer on its next pass.
                peer = new ExitGames.Client.Photon.PhotonPeer(this, ExitGames.Client.Photon.ConnectionProtocol.Udp);
                // A true result only means the attempt started. Success arrives later as the
                // Connect status in OnStatusChanged, and failure arrives as ExceptionOnConnect or
                // TimeoutDisconnect.
                if (!peer.Connect(connectTo, ServerName))
                {
                    // Reports an attempt that could not start at all; every later outcome comes
                    // through the status callbacks instead.
                    ConnectEvent(false);
                }
            }
            catch (Exception ex)
            {
                // Reports the failure before rethrowing, so subscribers hear of it even when the
                // caller catches the exception.
                ConnectEvent(false);
                throw ex;
            }
        }
        #region UserAction
        /// <summary>
        /// Only asks the peer to close. The fields are cleared later, when the Disconnect status
        /// reaches OnStatusChanged. It does nothing when there is no peer, such as before the first
        /// Connect or after a status cleared it.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (peer != null)
                    peer.Disconnect();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The owner must call this regularly. The peer runs OnStatusChanged and OnEvent from
        /// inside peer.Service, so all handlers below run on the thread that calls this method.
        /// </summary>
        public void Service()
        {
            try
            {
                if (peer != null)
                    peer.Service();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #endregion
        #region Photon event inherit
        /// <summary>
        /// Keeps only the message text and drops the level.
        /// </summary>
        public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
        {
            debugMessage = message;
        }
        /// <summary>
        /// Operation responses are not processed; every server message this class turns into a C#
        /// event comes through OnEvent.
        /// </summary>
        public void OnOperationResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
        {
        }

        /// <summary>
        /// Logs every status name first. Exceptions from a handler, from an event with no
        /// subscriber, or from a null peer are caught at the end and logged, and are not passed
        /// back into Service.
        /// </summary>
        public void OnStatusChanged(ExitGames.Client.Photon.StatusCode statusCode)
        {
            Debug.Log(statusCode.ToString());
            try
            {
                switch (statusCode)
                {
                    case ExitGames.Client.Photon.StatusCode.Connect:
                        {//连接成功
                            // Marks the link up before encryption exists. From here
                            // serverConnected is true, but encrypting still makes OnEvent hold a
                            // login reply until EncryptionEstablished.
                            serverConnected = true;
                            connecting = false;
                            // encrypting is set under the lock before EstablishEncryption is
                            // called, so any login reply OnEvent sees after this point is held
                            // rather than delivered.
                            lock (encryptionLock)
                            {
                                encrypting = true;
                                peer.EstablishEncryption();
                            }
                            // Timeout in milliseconds: 30000 means 30 seconds without
                            // acknowledgement before the peer reports TimeoutDisconnect. It
                            // applies only once the link is up.
                            peer.DisconnectTimeout = 30000;
                            // Lets a reliable command be resent up to 15 times before the peer
                            // treats the link as lost.
                            peer.SentCountAllowance = 15;
                            break;
                        }
                    case ExitGames.Client.Photon.StatusCode.Disconnect:
                        {
                            // The peer, connecting and a held login reply are cleared before the
                            // handler runs. A handler may call Connect again and set up a fresh
                            // peer, and the clearing must not undo it.
                            peer = null;
                            serverConnected = false;
                            connecting = false;
                            lock (encryptionLock) { isLoginDataRequested = false; }
                            // Passes the status name "Disconnect" as the argument; OnEvent code 6
                            // raises the same event with text from the server.
                            handleDisconnectedFromServer(ExitGames.Client.Photon.StatusCode.Disconnect.ToString());
                            break;
                        }
                    // A connect attempt that threw is reported as a failed connection, not a
                    // disconnect, with the string "ExceptionOnConnect".
                    case ExitGames.Client.Photon.StatusCode.ExceptionOnConnect:
                        {
                            peer = null;
                            serverConnected = false;
                            connecting = false;
                            lock (encryptionLock) { isLoginDataRequested = false; }
                            handleConnectionFailed(ExitGames.Client.Photon.StatusCode.ExceptionOnConnect.ToString());
                            break;
                        }
                    default:
                        break;
                }
                // None of the statuses matched here appear in the first switch, so each status
                // runs at most one case overall.
                switch (statusCode)
                {

                    case ExitGames.Client.Photon.StatusCode.EncryptionEstablished:
                        {
                            // Delivers a login reply that arrived before the Connect status or
                            // during encryption setup, using its stored value. For example, a held
                            // reply carrying true raises handleLoginDataResquest(true) and then
                            // clears the flag.
                            lock (encryptionLock)
                            {
                                if (isLoginDataRequested)
                                {
                                    handleLoginDataResquest(loginDataRequestedBool);
                                    isLoginDataRequested = false;
                                }
                                // Cleared after any held reply is delivered, so a reply arriving
                                // from now on goes straight to the handler in OnEvent.
                                encrypting = false;
                            }
                            break;
                        }
                    case ExitGames.Client.Photon.StatusCode.EncryptionFailedToEstablish:
                        {
                            // Leaves peer and serverConnected set. They are cleared by the
                            // Disconnect case once that status arrives.
                            peer.Disconnect();
                            break;
                        }
                    // connecting is not cleared first here because it decides the report. If it is
                    // still true, the Connect status never came and the attempt failed. If it is
                    // false, an established link was lost.
                    case ExitGames.Client.Photon.StatusCode.TimeoutDisconnect:
                        {
                            peer = null;
                            serverConnected = false;
                            // A held login reply is dropped with the link, so the next
                            // connection's EncryptionEstablished cannot deliver a stale value.
                            lock (encryptionLock) { isLoginDataRequested = false; }
                            if (connecting)
                            {
                                connecting = false;
                                handleConnectionFailed(ExitGames.Client.Photon.StatusCode.TimeoutDisconnect.ToString());
                            }
                            else
                            {
                                handleDisconnectedFromServer(ExitGames.Client.Photon.StatusCode.TimeoutDisconnect.ToString());
                            }
                            break;
                        }
                    // The server refused the session at its user limit; this is reported as a
                    // failed connection, not a disconnect.
                    case ExitGames.Client.Photon.StatusCode.DisconnectByServerUserLimit:
                        {
                            peer = null;
                            serverConnected = false;
                            connecting = false;
                            lock (encryptionLock) { isLoginDataRequested = false; }
                            handleConnectionFailed(ExitGames.Client.Photon.StatusCode.DisconnectByServerUserLimit.ToString());
                            break;
                        }
                    // Server-side closes are reported as disconnects, each passing its own status
                    // name as the string.
                    case ExitGames.Client.Photon.StatusCode.DisconnectByServerLogic:
                        {
                            peer = null;
                            serverConnected = false;
                            connecting = false;
                            lock (encryptionLock) { isLoginDataRequested = false; }
                            handleDisconnectedFromServer(ExitGames.Client.Photon.StatusCode.DisconnectByServerLogic.ToString());
                            break;
                        }
                    case ExitGames.Client.Photon.StatusCode.DisconnectByServer:
                        {
                            peer = null;
                            serverConnected = false;
                            connecting = false;
                            lock (encryptionLock) { isLoginDataRequested = false; }
                            handleDisconnectedFromServer(ExitGames.Client.Photon.StatusCode.DisconnectByServer.ToString());
                            break;
                        }
                    default:
                        break;

                }

            }
            catch (Exception e) { Debug.Log(e.ToString()); }
        }
        #endregion


        /// <summary>
        /// The handler a code reaches is set by the cases in OnEvent, not by these names. Within
        /// this class OnEvent matches only the first three members, cast to byte, and uses literals
        /// for the rest: 4 raises handleConnectionReconnected, and 11 raises
        /// handleUpdatePlayerProgress.
        /// </summary>
        public enum ClientEventCode
        {
            LoginDataBack = 1,
            NewRegister = 2,
            ReconnectToServer = 3,
            CloseConnectionToServer = 4,
             MenuDataRequest = 11,
            PlayerDockPosChangeRequest = 12,
            RequestBattleSlot = 13,
             CancelBattleSlot = 15,
            PlayerApplyNewName = 16,
            MissionDataBack = 21,
            PlayerRequestMission = 22,
            PlayerRequestNewShip = 31,
            PlayerAskingPurchase = 32,
            PlayerRequestBuy = 33,
            PlayerResearchShip = 41,
            PlayerSellGun = 42,
            PlayerSellShip = 43,
            PlayerUpgradeShipRequest = 44,
            PlayerModifyArmorDeck = 45,
            PlayerModifyArmorBelt = 46,
            PlayerModifyGunData = 47,
            PlayerRequestShipName = 48,
            PlayerChangeCamoRequest = 49,
            RepairWithNormal = 55,
            RepairWithGold = 56,
            PlayerDockRepairFinish = 57,
            //Chat
            PlayerJoinChatRoom= 61,
            PlayerLeaveChatRoom= 62,
            PlayerSendChatString = 63,
            //squad
            PlayerCreateSquadRequest = 71,
            PlayerJoinSquad = 72,
            PlayerSetSquadReady = 73,
            InvitePlayerToSquad = 74,
            SquadKickPlayer = 75,
            PlayerLeaveSquad = 76,
            SquadInviteResponse = 77,
            //fleet
            PlayerCreateFleetRequest = 81,
            PlayerModifyFleetRequest = 82,
            PlayerModifyFleetMemberRequest = 83,
            PlayerJoinFleetRequest = 84,
            PlayerBattleSceneLoaded = 91,
            PlayerBattleSceneReady = 92,
            PlayerMissionLoaded = 93,
            PlayerStatus = 94,
            PlayerDataStatusBack = 95,
            PlayerChangeAmmoSet = 101,
            BattleRoomPlayerQuit = 102,
            BattleRoomPlayerQuitSP = 103,
            ReturnMenuReceived = 104,
            MissionHitTarget = 105,
            MultiPlayHitTarget = 106,
            PlayerUseSmoke = 107,
            PlayerMissionRespon = 108,
            PlayerFireGun = 109,
            PlayerSyncPosA = 110,
            PlayerSyncPosB = 111,
            playerSyncCon = 112
			
        }
        #region Login and Enter Events
        /// <summary>
        /// Raised by Connect only with false, when an attempt cannot start or throws.
        /// </summary>
        public delegate void ConnectEventHandler(bool ConnectStatus);
        /// <summary>
        /// Receives either a status name from OnStatusChanged (ExceptionOnConnect,
        /// TimeoutDisconnect during an attempt, DisconnectByServerUserLimit) or server text from
        /// OnEvent code 7.
        /// </summary>
        public delegate void ConnectionFailed(string statusCode);
            public event ConnectEventHandler ConnectEvent;
            /// <summary>
            /// Raised for event code 1 with the bool at key 1. It fires either at once from OnEvent
            /// or later from OnStatusChanged after EncryptionEstablished.
            /// </summary>
            public delegate void LoginDataResquest(bool nextServer);
            public event LoginDataResquest handleLoginDataResquest;

            /// <summary>
            /// Raised for event code 2 with keys 1 to 5 in argument order.
            /// </summary>
            public delegate void LoginedChangeScene(string playerName,string access,int playerNum,int progress,bool test);
             
            public event LoginedChangeScene handleLoginedChangeScene;

            /// <summary>
            /// Raised for event code 3 with the int at key 1.
            /// </summary>
            public delegate void UpdateAndCheckTime(int serverTime);
            public event UpdateAndCheckTime handleUpdateAndCheckTime;
            /// <summary>
            /// Raised for event code 4 with the string at key 1.
            /// </summary>
            public delegate void ConnectionReconnected(string pass);
            public event ConnectionReconnected handleConnectionReconnected;
            /// <summary>
            /// Raised for event code 5 with the int at key 1.
            /// </summary>
            public delegate void FailToConnect(int message);
            public event FailToConnect handleFailToConnect;
            /// <summary>
            /// Receives a status name on Disconnect, DisconnectByServer, DisconnectByServerLogic,
            /// or TimeoutDisconnect after the link was up. It also receives server text for event
            /// code 6.
            /// </summary>
            public delegate void DisconnectedFromServer(string statusCode);
            public event DisconnectedFromServer handleDisconnectedFromServer;
            public event ConnectionFailed handleConnectionFailed;
        
        #endregion
        #region Menu and Update Events
            /// <summary>
            /// Raised for event code 9; the string comes from key 4, between the ints.
            /// </summary>
            public delegate void PlayerDataUpdate(int normalM, int goldM, int dockOwned, string playName, int pTime);
            public event PlayerDataUpdate handlePlayerDataUpdate;

            /// <summary>
            /// Raised for event code 10, with keys 1 to 8 all unboxed as int.
            /// </summary>
            public delegate void PlayerReceiveNationREXPdata(int nation, int us, int ijn, int ru, int km, int sn, int mn, int rm);
            public event PlayerReceiveNationREXPdata handlePlayerReceiveNationREXPdata;
            
            /// <summary>
            /// Raised for event code 11 with the int at key 1.
            /// </summary>
            public delegate void UpdatePlayerProgress(int progress);
            public event UpdatePlayerProgress handleUpdatePlayerProgress;

            /// <summary>
            /// Raised for event code 12; no parameters are read.
            /// </summary>
            public delegate void PlayerNameUsed();
            public event PlayerNameUsed handlePlayerNameUsed;

            /// <summary>
            /// Raised for event code 15. Key 3 is a string and key 5 a bool; the other seven keys
            /// are ints.
            /// </summary>
            public delegate void DockShipDataUpdate(int dock, int ship, string shipName, int repairTime, bool repair, int level, int exp, int displacement, int camouflage);
            public event DockShipDataUpdate handleDockShipDataUpdate; 
           
            /// <summary>
            /// Raised for event code 16 with keys 1 to 5 as ints.
            /// </summary>
            public delegate void DockShipRecordUpdate(int dock, int buildDate, int shipSunk, int win, int serviceTime);
            public event DockShipRecordUpdate handleDockShipRecordUpdate; 
          
            /// <summary>
            /// Raised for event code 17 with keys 1 to 8 as ints.
            /// </summary>
            public delegate void DockApplyArmorUpdate(int dock, int ship, int deckf, int deckm, int deckr, int beltf, int beltm, int beltr);
            public event DockApplyArmorUpdate handleDockApplyArmorUpdate; 
        
            /// <summary>
            /// Raised for event code 18 with keys 1 to 8 as ints.
            /// </summary>
            public delegate void DockGunDataUpdate(int dock, int ship, int sets, int gunID, int aType, int aBullets, int bType, int bBullets);
            public event DockGunDataUpdate handleDockGunDataUpdate; 
            /// <summary>
            /// Raised for event code 19: two ints, then keys 3 to 10 as eight bools in camo0 to
            /// camo7 order.
            /// </summary>
            public delegate void PlayerShipCamo(int dock, int ship, bool camo0, bool camo1, bool camo2, bool camo3, bool camo4, bool camo5, bool camo6, bool camo7);
            public event PlayerShipCamo handlePlayerShipCamo;

            /// <summary>
            /// Raised for event code 20 with three ints.
            /// </summary>
            public delegate void PlayerCamoUpdate(int dock, int ship, int camouflage);
            public event PlayerCamoUpdate handlePlayerCamoUpdate;

            /// <summary>
            /// Raised for event code 21 with two ints.
            /// </summary>
            public delegate void ListSwapShip(int shipAID, int shipBID);
            public event ListSwapShip handleListSwapShip;

            /// <summary>
            /// Raised for event code 22 with three ints.
            /// </summary>
            public delegate void ModifiedDisplacement(int dock, int dis, int moneyN);
            public event ModifiedDisplacement handleModifiedDisplacement;
        #endregion
        #region ChatRoom
            /// <summary>
            /// Raised for event code 25: an int channel, then two strings.
            /// </summary>
            public delegate void PlayerChatString(int chan, string name, string text);
            public event PlayerChatString handlePlayerChatString; 
        #endregion
        #region Battle
        /// <summary>
        /// Raised for event code 30 without parameters.
        /// </summary>
        public delegate void RequestMultiPlayID();
        public event RequestMultiPlayID handleRequestMultiPlayID;

        /// <summary>
        /// Raised for event code 31 without parameters.
        /// </summary>
        public delegate void PlayerCancelBattle();
        public event PlayerCancelBattle handlePlayerCancelBattle;

        /// <summary>
        /// Raised for event code 32: four ints, then a bool at key 5.
        /// </summary>
        public delegate void PlayerStartBattle(int scene, int group, int match, int condition, bool reli);
        public event PlayerStartBattle handlePlayerStartBattle; 
       
        /// <summary>
        /// Raised for event code 34: seven ints, then a bool at key 8.
        /// </summary>
        public delegate void PlayerRoomUpdate(int room, int dd, int cl, int ca, int bc, int bb, int ss, bool battleRate);
        public event PlayerRoomUpdate handlePlayerRoomUpdate;

        /// <summary>
        /// Raised for event code 50; keys 4 and 8 are strings and the others ints.
        /// </summary>
        public delegate void CreatePlayerWarship(int ship, int displacement, int team, string playerName, int playerNum, int camouflage, int id, string tagName);
        public event CreatePlayerWarship handleCreatePlayerWarship;

        /// <summary>
        /// Raised for event code 51 with keys 1 to 7 as ints.
        /// </summary>
        public delegate void ReceiveShipArmor(int playerNum, int deckF, int deckM, int deckR, int beltF, int beltM, int beltR);
        public event ReceiveShipArmor handleReceiveShipArmor;

        /// <summary>
        /// Raised for event code 52: an int, two strings, an int, then four floats at keys 5 to 8.
        /// </summary>
        public delegate void ReceivePlayerPosition(int num, string name, string sqName, int level, float posX, float posY,float posZ, float rotY);
        public event ReceivePlayerPosition handleReceivePlayerPosition;

        /// <summary>
        /// Raised for event code 35: an int, then five floats.
        /// </summary>
        public delegate void SetGunStatus(int gun, float shootForce, float reload, float sx, float sy, float rot);
        public event SetGunStatus handleSetGunStatus;



        /// <summary>
        /// Raised for event code 53 with keys 1 to 7 as ints.
        /// </summary>
        public delegate void ReceiveGunsSet(int gun, int sets, int playerNum, int typeA, int bulletA, int typeB, int bulletB);
        public event ReceiveGunsSet handleReceiveGunsSet;
        
        /// <summary>
        /// Raised for event code 55 with thirteen ints at keys 1 to 13.
        /// </summary>
        public delegate void PlayerBattleStatusUpdate(int deckf, int deckm, int deckr, int blf, int blm, int blr, int brf, int brm, int brr, int hp, int s, int p, int t);
        public event PlayerBattleStatusUpdate handlePlayerBattleStatusUpdate;

        /// <summary>
        /// Raised for event code 56 with the int at key 1.
        /// </summary>
        public delegate void PlayerShipBattleSunk(int playerNum);
        public event PlayerShipBattleSunk handlePlayerShipBattleSunk;

        /// <summary>
        /// Raised for event code 57 with fourteen keys: ints at 1 to 3, 10 and 14, and floats
        /// everywhere else.
        /// </summary>
        public delegate void PlayerFireWeapon(int ammoSetUsing, int barrelUse, int gunNum, float firePosX, float firePosY, float firePosZ, float fireDirX, float fireDirY, float fireDirZ, int hitID, float numX, float numY, float numB, int viewID);
        public event PlayerFireWeapon handlePlayerFireWeapon;

        /// <summary>
        /// Raised for event code 58 with the int at key 1.
        /// </summary>
        public delegate void PlayerShipSmoking(int playerNum);
        public event PlayerShipSmoking handlePlayerShipSmoking;

        
        #endregion
        #region Mission
        //requesting random selected number for spawning next ship position in a mission
        public delegate void ReceiveRandomTable(int num, float ran);
        /// <summary>
        /// Raised for event code 36 with an int, then a float.
        /// </summary>
        public event ReceiveRandomTable handleReceiveRandomTable;

        /// <summary>
        /// Raised for event code 40 with two ints.
        /// </summary>
        public delegate void RequestMissionData(int room, int pos);
        public event RequestMissionData handleRequestMissionData;

        /// <summary>
        /// Raised for event code 41 with four ints.
        /// </summary>
        public delegate void PlayerStartMission(int nation, int missNum, int stages, int condition);
        public event PlayerStartMission handlePlayerStartMission; 
        
        /// <summary>
        /// Raised for event code 42 without parameters.
        /// </summary>
        public delegate void PlayerStageClearNext();
        public event PlayerStageClearNext handlePlayerStageClearNext;
        #endregion
        #region Misc. Event
        /// <summary>
        /// Raised for event code 43 with the int at key 1.
        /// </summary>
        public delegate void ServerMessageToPlayer(int message);
        public event ServerMessageToPlayer handleServerMessageToPlayer;
        
        #endregion
        #region Squad Event
        /// <summary>
        /// Raised for event code 60: an int, a string, then two ints.
        /// </summary>
        public delegate void SquadDataUpdate(int sqID, string sqname, int playerPos, int sqNum);
        public event SquadDataUpdate handleSquadDataUpdate;

        /// <summary>
        /// Raised for event code 61: an int, a string, an int, then a bool.
        /// </summary>
        public delegate void SquadPlayerChange(int pos, string pname, int shipID, bool ready);
        public event SquadPlayerChange handleSquadPlayerChange;

        /// <summary>
        /// Raised for event code 62: a string, then an int.
        /// </summary>
        public delegate void SquadInvitation(string pName, int sqNum);
        public event SquadInvitation handleSquadInvitation;
        #endregion
        #region UpdatePlayerData
        /// <summary>
        /// Raised for event code 65 with the int at key 1.
        /// </summary>
        public delegate void PlayerReturnMenuWithResult(int win);
        public event PlayerReturnMenuWithResult handlePlayerReturnMenuWithResult;

        /// <summary>
        /// Raised for event code 66 without parameters.
        /// </summary>
        public delegate void PlayerReturnMenu();
        public event PlayerReturnMenu handlePlayerReturnMenu;

        /// <summary>
        /// Raised for event code 67 without parameters.
        /// </summary>
        public delegate void ReturnMenuNow();
        public event ReturnMenuNow handleReturnMenuNow;

        /// <summary>
        /// Raised for event code 68: seven ints, then bools at keys 8 and 9.
        /// </summary>
        public delegate void ReceivePlayerReward(int dock, int shipDes, int hits, int money, int exp, int pmoney, int pexp, bool levelUp, bool isPre);
        public event ReceivePlayerReward handleReceivePlayerReward;
        #endregion
        #region Sync
        /// <summary>
        /// Raised for event code 75.
        /// </summary>
        public delegate void OnSynchronizationPosA(int viewID, float px, float pz, float ry, int pCode);
        public event OnSynchronizationPosA handleOnSynchronizationPosA;

        /// <summary>
        /// Raised for event code 76.
        /// </summary>
        public delegate void OnSynchronizationPosB(int viewID, float py, float rx, float rz, int pCode);
        public event OnSynchronizationPosB handleOnSynchronizationPosB;

        /// <summary>
        /// Raised for event code 77: viewID, five floats at keys 2 to 6, then pCode at key 7.
        /// </summary>
        public delegate void OnSynchronizationCon(int viewID, float sp, float ta, float sa, float fa,float fc, int pCode);
        public event OnSynchronizationCon handleOnSynchronizationCon;
        #endregion
        #region Fleet 
        /// <summary>
        /// Raised for event code 90: two ints, two strings, four ints, then a bool at key 9.
        /// </summary>
        public delegate void GetFleetData(int fID, int num, string fName, string fTag, int fState, int fCreationDate, int level, int exp, bool fPublic);
        public event GetFleetData handleGetFleetData;

        /// <summary>
        /// Raised for event code 91: two ints, a string, two ints, then a bool.
        /// </summary>
        public delegate void FleetAddPlayer(int pID, int pNum, string pName, int pLoginTime, int pRole,bool online);
        public event FleetAddPlayer handleFleetAddPlayer;

        /// <summary>
        /// Raised for event code 93: three strings, then an int.
        /// </summary>
        public delegate void FleetInvitation(string sPlayerName, string fName, string fTag, int fID);
        public event FleetInvitation handleFleetInvitation;

        #endregion
        #region PurchaseEvent
        /// <summary>
        /// Raised for event code 200 without parameters.
        /// </summary>
        public delegate void PurchaseStateFinished();
        public event PurchaseStateFinished handlePurchaseStateFinished;
        /// <summary>
        /// Raised for event code 201 with the bool at key 1.
        /// </summary>
        public delegate void ServerPurchaseResponse(bool canPurchase);
        public event ServerPurchaseResponse handleServerPurchaseResponse; 
        #endregion
        #region ServerStatus
        public delegate void ServerStatusBack(int fps, int ength, int loginK,int maxPlayer, int totalLogin, float redeemSIP,int addedShip, int spRoomPlayed,int mpRoomPlayed,int addedGun,int newReg,bool restart,bool maintenance,int missionLi,int pRoomPlaying,int roomLis,int mpRoomWaiting,int mpRoomPlaying,int mpPlayingPlayer,int iCreated,int aiPlaying,float diff,float diffd,bool kickop,bool kickod,int opTimes,int odTimes,int jam,int commandCalled);
        public event ServerStatusBack handleServerStatusBack; 
        #endregion
        /// <summary>
        /// Raised for event code 230 with the string at key 1.
        /// </summary>
        public delegate void UpdateGameWithLink(string link);
        public event UpdateGameWithLink handleUpdateGameWithLink;
		/**
		 * \brief if reveive the data, it would be release as specify event
		 */
		public void OnEvent(ExitGames.Client.Photon.EventData eventData)
        {
            // Each case reads parameters by numeric key from 1 upward and unboxes them with exact
            // casts. A missing key, a value boxed as another type (such as an int where a float is
            // read), or an event with no subscriber throws; the catch then logs it and drops the
            // rest of that event.
            try
            {
            switch (eventData.Code)
            {
            // The login reply is held rather than delivered while the link is not marked up or
            // encryption is still being set up. For example, a reply with true that arrives
            // between the Connect status and EncryptionEstablished is stored and later raised by
            // OnStatusChanged. A second held reply overwrites the first value.
            case (byte)ClientEventCode.LoginDataBack:
			{
                Debug.Log("Login Received");
                    lock (encryptionLock)
                    {
                        // Runs under the same lock as the EncryptionEstablished case, so the check
                        // of encrypting and the store of the flag cannot interleave with that case
                        // delivering and clearing it.
                        if (!serverConnected)
                        {
                            isLoginDataRequested = true;
                            loginDataRequestedBool = (bool)eventData.Parameters[1];
                        }
                        else
                            if (encrypting)
                            {
                                isLoginDataRequested = true;
                                loginDataRequestedBool = (bool)eventData.Parameters[1];
                            }
                            else
                            {
                                // Encryption is finished, so the reply is delivered at once.
                                // Clearing the flag also drops any reply still held, so
                                // EncryptionEstablished cannot deliver an older value afterwards.
                                handleLoginDataResquest((bool)eventData.Parameters[1]);
                                isLoginDataRequested = false;
                            }
                    }
                break;
            }
            case (byte)ClientEventCode.NewRegister:
			{
                handleLoginedChangeScene((string)eventData.Parameters[1], (string)eventData.Parameters[2], (int)eventData.Parameters[3], (int)eventData.Parameters[4], (bool)eventData.Parameters[5]);
				break;
            }
            case (byte)ClientEventCode.ReconnectToServer:
			{
                handleUpdateAndCheckTime((int)eventData.Parameters[1]);
				break;
            }
            case 4:
                {
                    handleConnectionReconnected((string)eventData.Parameters[1]);
                    break;
                }
            case 5:
                {
                    handleFailToConnect((int)eventData.Parameters[1]);
                    break;
                }

            // Codes 6 and 7 reuse the status events, so handleDisconnectedFromServer and
            // handleConnectionFailed receive either a status name or server text. Unlike the
            // status cases, these leave peer, serverConnected and connecting untouched.
            case 6:
                {
                    handleDisconnectedFromServer((string)eventData.Parameters[1]);
                    break;
                }
            case 7:
                {
                    handleConnectionFailed((string)eventData.Parameters[1]);
                    break;
                }
            case 9:
                {
                    handlePlayerDataUpdate((int)eventData.Parameters[1], (int)eventData.Parameters[2], (int)eventData.Parameters[3],(string)eventData.Parameters[4],(int)eventData.Parameters[5]);
                    break;
                }
            case 10:
                {
                    handlePlayerReceiveNationREXPdata((int)eventData.Parameters[1], (int)eventData.Parameters[2], (int)eventData.Parameters[3], (int)eventData.Parameters[4],
                        (int)eventData.Parameters[5], (int)eventData.Parameters[6], (int)eventData.Parameters[7], (int)eventData.Parameters[8]);
                    break;
                }
            case 11:
                {

                    handleUpdatePlayerProgress((int)eventData.Parameters[1]);
                    break;
                }
            case 12:
                {
                    handlePlayerNameUsed();
                    break;
                }
            case 15:
                {
                    // Key 5 is unboxed as a bool in the middle of the ints, so the server must
                    // write that key as a bool for the cast to succeed.
                    handleDockShipDataUpdate((int)eventData.Parameters[1], (int)eventData.Parameters[2], (string)eventData.Parameters[3],
                        (int)eventData.Parameters[4], (bool)eventData.Parameters[5], (int)eventData.Parameters[6], (int)eventData.Parameters[7]
                        , (int)eventData.Parameters[8], (int)eventData.Parameters[9]);

                    break;
                }
            case 16:
                {
                    handleDockShipRecordUpdate((int)eventData.Parameters[1],(int)eventData.Parameters[2],(int)eventData.Parameters[3],
                        (int)eventData.Parameters[4],(int)eventData.Parameters[5]);
                   
                    break;
                }
            case 17:
                {
                    handleDockApplyArmorUpdate((int)eventData.Parameters[1], (int)eventData.Parameters[2], (int)eventData.Parameters[3]
                        , (int)eventData.Parameters[4], (int)eventData.Parameters[5], (int)eventData.Parameters[6], (int)eventData.Parameters[7], 
                        (int)eventData.Parameters[8]);

                    break;
                }
            case 18:
                {
                    handleDockGunDataUpdate((int)eventData.Parameters[1], (int)eventData.Parameters[2], (int)eventData.Parameters[3]
                        , (int)eventData.Parameters[4], (int)eventData.Parameters[5], (int)eventData.Parameters[6], (int)eventData.Parameters[7],
                        (int)eventData.Parameters[8]);

                    break;
                }
            case 19:
                {
                    handlePlayerShipCamo((int)eventData.Parameters[1], (int)eventData.Parameters[2], (bool)eventData.Parameters[3]
                        , (bool)eventData.Parameters[4], (bool)eventData.Parameters[5], (bool)eventData.Parameters[6], (bool)eventData.Parameters[7],
                        (bool)eventData.Parameters[8], (bool)eventData.Parameters[9], (bool)eventData.Parameters[10]);

                    break;
                }
            case 20:
                {

                    handlePlayerCamoUpdate((int)eventData.Parameters[1], (int)eventData.Parameters[2], (int)eventData.Parameters[3]);
                    break;
                }

            case 21:
                {
                    handleListSwapShip((int)eventData.Parameters[1], (int)eventData.Parameters[2]);

                    break;
                }
            case 22:
                {

                    handleModifiedDisplacement((int)eventData.Parameters[1], (int)eventData.Parameters[2], (int)eventData.Parameters[3]);
                    break;
                }
            case 25:
                {
                    handlePlayerChatString((int)eventData.Parameters[1], (string)eventData.Parameters[2], (string)eventData.Parameters[3]);
                    break;
                }
            case 30:
                {
                    handleRequestMultiPlayID();
                    break;
                }
            case 31:
                {
                    handlePlayerCancelBattle();
                    break;
                }
            case 32:
                {
                    handlePlayerStartBattle((int)eventData.Parameters[1], (int)eventData.Parameters[2]
                        , (int)eventData.Parameters[3], (int)eventData.Parameters[4], (bool)eventData.Parameters[5]);
                    break;
                }
            case 34:
                {
                    handlePlayerRoomUpdate((int)eventData.Parameters[1], (int)eventData.Parameters[2], (int)eventData.Parameters[3]
                        , (int)eventData.Parameters[4], (int)eventData.Parameters[5], (int)eventData.Parameters[6]
                        , (int)eventData.Parameters[7], (bool)eventData.Parameters[8]);
                    break;
                }
            case 35:
                {
                    handleSetGunStatus((int)eventData.Parameters[1], (float)eventData.Parameters[2], (float)eventData.Parameters[3],
                        (float)eventData.Parameters[4], (float)eventData.Parameters[5], (float)eventData.Parameters[6]);
                    break;
                }
            case 36:
                {
                    handleReceiveRandomTable((int)eventData.Parameters[1], (float)eventData.Parameters[2]);
                    break; 
                }
            case 40:
                {
                    handleRequestMissionData((int)eventData.Parameters[1], (int)eventData.Parameters[2]);
                    break;
                }
            case 41:
                {
                    handlePlayerStartMission((int)eventData.Parameters[1], (int)eventData.Parameters[2], (int)eventData.Parameters[3], (int)eventData.Parameters[4]);
                    break;
                }
            case 42:
                {
                    handlePlayerStageClearNext();
                    break;
                }
            case 43:
                {
                    handleServerMessageToPlayer((int)eventData.Parameters[1]);
                    break;
                }
            case 50:
                {
                    handleCreatePlayerWarship((int)eventData.Parameters[1], (int)eventData.Parameters[2], (int)eventData.Parameters[3],
                        (string)eventData.Parameters[4], (int)eventData.Parameters[5], (int)eventData.Parameters[6], (int)eventData.Parameters[7], (string)eventData.Parameters[8]);
                    break;
                }
            case 51:
                {
                    handleReceiveShipArmor((int)eventData.Parameters[1], (int)eventData.Parameters[2],
                        (int)eventData.Parameters[3], (int)eventData.Parameters[4], (int)eventData.Parameters[5], (int)eventData.Parameters[6], (int)eventData.Parameters[7]);
                    break;
                }
            case 52:
                {
                    handleReceivePlayerPosition((int)eventData.Parameters[1], (string)eventData.Parameters[2], (string)eventData.Parameters[3], (int)eventData.Parameters[4],(float)eventData.Parameters[5],
                        (float)eventData.Parameters[6], (float)eventData.Parameters[7], (float)eventData.Parameters[8]);
                    break;
                }
            case 53:
                {
                    handleReceiveGunsSet((int)eventData.Parameters[1], (int)eventData.Parameters[2],
                        (int)eventData.Parameters[3], (int)eventData.Parameters[4], (int)eventData.Parameters[5], (int)eventData.Parameters[6],
                        (int)eventData.Parameters[7]);
                    break;
                }
            case 55:
                {
                    handlePlayerBattleStatusUpdate((int)eventData.Parameters[1], (int)eventData.Parameters[2], (int)eventData.Parameters[3],
                        (int)eventData.Parameters[4], (int)eventData.Parameters[5], (int)eventData.Parameters[6], (int)eventData.Parameters[7],
                        (int)eventData.Parameters[8], (int)eventData.Parameters[9], (int)eventData.Parameters[10],
                        (int)eventData.Parameters[11], (int)eventData.Parameters[12], (int)eventData.Parameters[13]);
                    break;
                }
            case 56:
                {
                    handlePlayerShipBattleSunk((int)eventData.Parameters[1]);
                    break;
                }
            case 57:
                {
                    // Positions and directions come from float keys 4 to 9 and the extra numbers
                    // from keys 11 to 13. An int written at any of these keys makes the cast throw
                    // and drops the shot.
                    handlePlayerFireWeapon((int)eventData.Parameters[1], (int)eventData.Parameters[2], (int)eventData.Parameters[3]
                        , (float)eventData.Parameters[4], (float)eventData.Parameters[5], (float)eventData.Parameters[6], (float)eventData.Parameters[7],
                        (float)eventData.Parameters[8], (float)eventData.Parameters[9], (int)eventData.Parameters[10], (float)eventData.Parameters[11], (float)eventData.Parameters[12], (float)eventData.Parameters[13], (int)eventData.Parameters[14]);
                    break;
                }
            case 58:
                {
                    handlePlayerShipSmoking((int)eventData.Parameters[1]);
                    break;
                }
            case 60:
                {
                    handleSquadDataUpdate((int)eventData.Parameters[1], (string)eventData.Parameters[2],
                        (int)eventData.Parameters[3], (int)eventData.Parameters[4]);
                    break;
                }
            case 61:
                {
                    handleSquadPlayerChange((int)eventData.Parameters[1], (string)eventData.Parameters[2],
                        (int)eventData.Parameters[3], (bool)eventData.Parameters[4]);
                    break;
                }
            case 62:
                {
                    handleSquadInvitation((string)eventData.Parameters[1], (int)eventData.Parameters[2]);
                    break;
                }
            case 65:
                {
                    handlePlayerReturnMenuWithResult((int)eventData.Parameters[1]);
                    break;
                }
            case 66:
                {
                    handlePlayerReturnMenu();
                    break;
                }
            case 67:
                {
                    handleReturnMenuNow();
                    break;
                }
            case 68:
                {
                    handleReceivePlayerReward((int)eventData.Parameters[1], (int)eventData.Parameters[2],
                        (int)eventData.Parameters[3], (int)eventData.Parameters[4], (int)eventData.Parameters[5], (int)eventData.Parameters[6], 
                        (int)eventData.Parameters[7],(bool)eventData.Parameters[8],(bool)eventData.Parameters[9]);
                    break;
                }

            case 75:
                {

                    // A pose is split over codes 75 and 76. Both carry viewID and pCode, 75 the x
                    // and z positions with y rotation and 76 the other three values, so a full
                    // pose needs both events.
                    handleOnSynchronizationPosA((int)eventData.Parameters[1], (float)eventData.Parameters[2],
                        (float)eventData.Parameters[3], (float)eventData.Parameters[4], (int)eventData.Parameters[5]);
                    break;

                }
            case 76:
                {
                    handleOnSynchronizationPosB((int)eventData.Parameters[1], (float)eventData.Parameters[2],
                        (float)eventData.Parameters[3], (float)eventData.Parameters[4], (int)eventData.Parameters[5]);
                    break;
                }
            case 77:
                {
                    handleOnSynchronizationCon((int)eventData.Parameters[1], (float)eventData.Parameters[2],
                        (float)eventData.Parameters[3], (float)eventData.Parameters[4], (float)eventData.Parameters[5],
                        (float)eventData.Parameters[6], (int)eventData.Parameters[7]);
                    break;
                }
            case 90:
                {
                    handleGetFleetData((int)eventData.Parameters[1], (int)eventData.Parameters[2],
                        (string)eventData.Parameters[3], (string)eventData.Parameters[4], (int)eventData.Parameters[5]
                        , (int)eventData.Parameters[6], (int)eventData.Parameters[7], (int)eventData.Parameters[8], (bool)eventData.Parameters[9]);
                    break;
                }
            case 91:
                {
                    handleFleetAddPlayer((int)eventData.Parameters[1], (int)eventData.Parameters[2],
                        (string)eventData.Parameters[3], (int)eventData.Parameters[4], (int)eventData.Parameters[5],(bool)eventData.Parameters[6]);
                    break;
                }
            case 93:
                {
                    handleFleetInvitation((string)eventData.Parameters[1], (string)eventData.Parameters[2],
                        (string)eventData.Parameters[3], (int)eventData.Parameters[4]);
                    break;
                }
            case 200:
                {
                    handlePurchaseStateFinished();
                    break;
                }
            case 201:
                {
                    handleServerPurchaseResponse((bool)eventData.Parameters[1]);
                    break;
                }
            case 230:
                {
                    handleUpdateGameWithLink((string)eventData.Parameters[1]);
                    break;
                }

            // Codes without a case, such as 8, 13, 14, 33 and 92, are ignored without a log line.
            default:
				break;
            }
            }catch(Exception e){Debug.Log(e.ToString());}
        }
}
