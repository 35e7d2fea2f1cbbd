using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Table
{
	/// <summary>
	/// 테이블 하나: Resources/Table/ 의 JSON (행 객체의 배열, 키는 Data 필드 이름) 을 키로 찾는 사전.
	/// </summary>
	public abstract class DeltaTable<TData> where TData : class
	{
		readonly Dictionary<uint, TData> rows = new Dictionary<uint, TData>();

		protected abstract uint KeyOf(TData row);

		public TData GetData(uint key)
		{
			TData row;
			return rows.TryGetValue(key, out row) ? row : null;
		}

		public Dictionary<uint, TData>.ValueCollection GetValues()
		{
			return rows.Values;
		}

		public int GetListCount()
		{
			return rows.Count;
		}

		// 파일이 없거나 깨졌으면 에러를 남기고 빈 테이블로 둡니다. 같은 키가 또 나오면 먼저 나온 행을 씁니다.
		public bool Load(string path)
		{
			rows.Clear();
			TextAsset asset = Resources.Load<TextAsset>(path);
			if (asset == null)
			{
				Debug.LogError("[Table] not found : " + path);
				return false;
			}

			List<TData> list;
			try
			{
				list = JsonConvert.DeserializeObject<List<TData>>(asset.text);
			}
			catch (JsonException e)
			{
				Debug.LogError("[Table] " + path + " : " + e.Message);
				return false;
			}

			foreach (TData row in list ?? new List<TData>())
			{
				if (row == null) continue;
				uint key = KeyOf(row);
				if (rows.ContainsKey(key))
				{
					Debug.LogError(string.Format("[Table] {0} : duplicated key {1}", path, key));
					continue;
				}
				rows.Add(key, row);
			}
			return true;
		}
	}
}
