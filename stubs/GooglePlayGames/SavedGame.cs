// Stand-in for the Google Play Games Unity plug-in (not the real one): saved games kept as files in persistentDataPath/SavedGames; one writer, so no conflicts.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi.SavedGame {
	/// <summary>
	/// Only Success and AuthenticationError exist here; the plug-in also reports timeout, internal
	/// and bad-input errors.
	/// </summary>
	public enum SavedGameRequestStatus {
		Success,
		AuthenticationError
	}

	public enum ConflictResolutionStrategy {
		UseUnmerged
	}

	/// <summary>
	/// Only Filename is declared; the plug-in's metadata also carries a description, total time
	/// played, last-modified time and whether it is open.
	/// </summary>
	public interface ISavedGameMetadata {
		string Filename { get; }
	}

	public interface IConflictResolver {
		void ChooseMetadata(ISavedGameMetadata chosenMetadata);
	}

	public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

	public struct SavedGameMetadataUpdate {
		internal string description;
		internal TimeSpan? playedTime;

		public struct Builder {
			string description;
			TimeSpan? playedTime;

			public Builder WithUpdatedDescription(string description) {
				this.description = description;
				return this;
			}

			public Builder WithUpdatedPlayedTime(TimeSpan playedTime) {
				this.playedTime = playedTime;
				return this;
			}

			public SavedGameMetadataUpdate Build() {
				return new SavedGameMetadataUpdate { description = description, playedTime = playedTime };
			}
		}
	}

	public interface ISavedGameClient {
		void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}
}

namespace GooglePlayGames {
	class SavedGameClient : ISavedGameClient {
		static string Folder {
			get { return Path.Combine(Application.persistentDataPath, "SavedGames"); }
		}

		static bool SignedIn(string call) {
			bool signedIn = PlayGamesPlatform.Instance.IsAuthenticated();
			if (!signedIn) {
				Debug.Log("PlayGames.SavedGame." + call + ": not signed in");
			}
			return signedIn;
		}

		public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback) {
			List<ISavedGameMetadata> games = new List<ISavedGameMetadata>();
			if (!SignedIn("FetchAllSavedGames")) {
				callback(SavedGameRequestStatus.AuthenticationError, games);
				return;
			}
			if (Directory.Exists(Folder)) {
				string[] files = Directory.GetFiles(Folder);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files) {
					games.Add(new Metadata(Path.GetFileName(file)));
				}
			}
			Debug.Log("PlayGames.SavedGame.FetchAllSavedGames: " + games.Count);
			callback(SavedGameRequestStatus.Success, games);
		}

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
			Open(filename, callback);
		}

		/// <summary>
		/// The conflict callback and prefetch flag are ignored, and the callback is never called,
		/// as are the data source and strategy in the automatic variant above.
		/// </summary>
		public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback) {
			Open(filename, completedCallback);
		}

		void Open(string filename, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
			if (!SignedIn("Open " + filename)) {
				callback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			string path = Path.Combine(Folder, filename);
			if (!File.Exists(path)) {
				Directory.CreateDirectory(Folder);
				File.WriteAllBytes(path, new byte[0]);
			}
			callback(SavedGameRequestStatus.Success, new Metadata(filename));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback) {
			if (!SignedIn("ReadBinaryData " + metadata.Filename)) {
				completedCallback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			completedCallback(SavedGameRequestStatus.Success, File.ReadAllBytes(Path.Combine(Folder, metadata.Filename)));
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
			if (!SignedIn("CommitUpdate " + metadata.Filename)) {
				callback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			File.WriteAllBytes(Path.Combine(Folder, metadata.Filename), updatedBinaryData);
			// The description and played time are only logged, never stored, so metadata fetched
			// later carries just the filename.
			Debug.Log("PlayGames.SavedGame.CommitUpdate " + metadata.Filename + ": " + updatedBinaryData.Length + " bytes, " + updateForMetadata.description + ", played " + updateForMetadata.playedTime);
			callback(SavedGameRequestStatus.Success, metadata);
		}

		class Metadata : ISavedGameMetadata {
			readonly string filename;

			public Metadata(string filename) {
				this.filename = filename;
			}

			public string Filename { get { return filename; } }
		}
	}
}
