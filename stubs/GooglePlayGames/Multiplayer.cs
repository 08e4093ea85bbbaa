// Stand-in for the Google Play Games Unity plug-in (not the real one): a real-time room with one opponent who never answers; callbacks come on later frames.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi.Multiplayer {
	public interface RealTimeMultiplayerListener {
		void OnRoomSetupProgress(float percent);
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		/// <summary>
		/// Neither peer callback is ever raised here; the opponent counts as connected from
		/// OnRoomConnected(true) until LeaveRoom.
		/// </summary>
		void OnPeersConnected(string[] participantIds);
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	public class Participant {
		readonly string participantId;

		internal Participant(string participantId) {
			this.participantId = participantId;
		}

		public string ParticipantId { get { return participantId; } }
	}

	public interface IRealTimeMultiplayerClient {
		void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
		void SendMessageToAll(bool reliable, byte[] data);
		void LeaveRoom();
		List<Participant> GetConnectedParticipants();
		Participant GetSelf();
	}
}

namespace GooglePlayGames {
	class RealTimeClient : IRealTimeMultiplayerClient {
		readonly Participant self = new Participant("local-player");
		readonly Participant opponent = new Participant("opponent");
		RealTimeMultiplayerListener listener;
		int room;
		bool connected;
		CallbackRunner runner;

		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) {
			Debug.Log("PlayGames.RealTime.CreateQuickGame " + minOpponents + ".." + maxOpponents + " variant " + variant);
			this.listener = listener;
			connected = false;
			room++;
			if (runner == null) {
				GameObject go = new GameObject("PlayGamesCallbacks");
				go.hideFlags = HideFlags.HideInHierarchy;
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<CallbackRunner>();
			}
			runner.StartCoroutine(Connect(room, PlayGamesPlatform.Instance.IsAuthenticated()));
		}

		IEnumerator Connect(int thisRoom, bool signedIn) {
			yield return null;
			if (thisRoom != room) {
				yield break;
			}
			if (!signedIn) {
				Debug.Log("PlayGames.RealTime: not signed in");
				RealTimeMultiplayerListener l = listener;
				listener = null;
				l.OnRoomConnected(false);
				yield break;
			}
			listener.OnRoomSetupProgress(50f);
			yield return null;
			if (thisRoom != room) {
				yield break;
			}
			connected = true;
			Debug.Log("PlayGames.RealTime: connected with " + opponent.ParticipantId);
			listener.OnRoomConnected(true);
		}

		/// <summary>
		/// Only logs the bytes; nothing is delivered, so no listener ever gets
		/// OnRealTimeMessageReceived, while the plug-in sends the data to the other participants in
		/// the room.
		/// </summary>
		public void SendMessageToAll(bool reliable, byte[] data) {
			Debug.Log("PlayGames.RealTime.SendMessageToAll reliable=" + reliable + " " + data.Length + " bytes: " + Convert.ToHexString(data));
		}

		public void LeaveRoom() {
			RealTimeMultiplayerListener l = listener;
			bool wasConnected = connected;
			listener = null;
			connected = false;
			room++;
			if (wasConnected) {
				Debug.Log("PlayGames.RealTime.LeaveRoom");
				l.OnLeftRoom();
			}
		}

		public List<Participant> GetConnectedParticipants() {
			return connected ? new List<Participant> { self, opponent } : new List<Participant>();
		}

		public Participant GetSelf() {
			return connected ? self : null;
		}
	}

	class CallbackRunner : MonoBehaviour {
	}
}
