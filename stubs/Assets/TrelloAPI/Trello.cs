// Stand-in for the TrelloAPI client asset: Trello, working on a local board folder (TRELLO_BOARD_DIR) in place of Trello's server.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace TrelloAPI
{
	public class Trello
	{
		private const string BoardDirVariable = "TRELLO_BOARD_DIR";

		/// <summary>
		/// In this stub the key and token are stored but never used; the real client authenticates
		/// its requests to Trello's API with them.
		/// </summary>
		private readonly string key;
		private readonly string token;
		private readonly string root = Environment.GetEnvironmentVariable(BoardDirVariable);
		private string[] boards = new string[0];
		private string[] lists = new string[0];
		private string boardDir;
		private string listDir;

		public Trello(string key, string token)
		{
			this.key = key;
			this.token = token;
		}

		public bool HasWWWConnection()
		{
			return !string.IsNullOrEmpty(root) && Directory.Exists(root);
		}

		public bool IsConnected()
		{
			return HasWWWConnection();
		}

		public IEnumerator InitializeCoroutine()
		{
			if (!HasWWWConnection())
			{
				Debug.LogWarning("Trello board folder not found: set " + BoardDirVariable + " to an existing folder.");
			}
			yield break;
		}

		public object populateBoards()
		{
			boards = IsConnected() ? SubfolderNames(root) : new string[0];
			return null;
		}

		public void setCurrentBoard(string name)
		{
			boardDir = Select(boards, root, name, "board");
			lists = new string[0];
			listDir = null;
		}

		public object populateLists()
		{
			lists = boardDir != null ? SubfolderNames(boardDir) : new string[0];
			return null;
		}

		public void setCurrentList(string name)
		{
			listDir = Select(lists, boardDir, name, "list");
		}

		public TrelloCard newCard()
		{
			return listDir != null ? new TrelloCard() : null;
		}

		public IEnumerator uploadCard(TrelloCard card)
		{
			string id = Guid.NewGuid().ToString("N");
			File.WriteAllText(Path.Combine(listDir, id + ".json"), JsonSerializer.Serialize(new { card.name, card.desc, card.pos }));
			yield return id;
		}

		public object SetUpAttachmentInCard(string cardId, string fileName, string content)
		{
			if (listDir == null || !File.Exists(Path.Combine(listDir, cardId + ".json")))
			{
				Debug.LogWarning("Trello card " + cardId + " not found; attachment " + fileName + " not added.");
				return null;
			}
			File.WriteAllText(Path.Combine(listDir, cardId + "-" + fileName), content ?? string.Empty);
			return null;
		}

		private static string[] SubfolderNames(string dir)
		{
			return Directory.GetDirectories(dir).Select(Path.GetFileName).ToArray();
		}

		private static string Select(string[] names, string parent, string name, string kind)
		{
			if (names.Contains(name))
			{
				return Path.Combine(parent, name);
			}
			Debug.LogWarning("Trello " + kind + " \"" + name + "\" not found.");
			return null;
		}
	}
}
