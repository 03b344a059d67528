/*
 * Turns pasted tab-separated rows into item slots. ImportData parses rawData into data, one
 * Vector3Int per row, holding three lane values. BuildPattern then clears the children and loads
 * the prefabs in Resources under Pattern/theme/Item, keyed by the two-digit prefix of each name.
 * It creates one ItemSlot per positive cell, at z equal to the row index.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackPatternBuilder : MyMonoBehaviour {
    [SerializeField, TextArea] private string rawData;
    [SerializeField] private List<Vector3Int> data;
    [SerializeField] private Theme theme;

    private Dictionary<int, GameObject> dictPrefabs;
    private Theme dictTheme;

    void InitRes() {
        // The prefab cache is reloaded only on first use or when the theme changed.
        if (dictPrefabs == null || dictTheme != theme) {
            dictPrefabs = new Dictionary<int, GameObject>();
            dictTheme = theme;
            string dir = "Pattern/" + theme + "/Item";
            Debug.Log("load dir:" + dir);
            var arrPrefabs = Resources.LoadAll<GameObject>(dir);
            for (int i = 0; i < arrPrefabs.Length; i++) {
                // Names need at least two characters; a name starting with 03 maps to 3, and a
                // repeated number makes Dictionary.Add throw.
                string number = arrPrefabs[i].name.Substring(0, 2);
                int n = 0;

                if (int.TryParse(number, out n)) {
                    dictPrefabs.Add(n, arrPrefabs[i]);
                    Debug.Log(n + ":" + arrPrefabs[i].name);
                }
            }
        }
    }

    GameObject GetRes(int n) {
        if (dictPrefabs.ContainsKey(n)) {
            return dictPrefabs[n];
        }

        return null;
    }

    private void CreateItems(int[] items, int zIndex) {
        for (int i = 0; i < items.Length; i++) {
            int n = items[i];
            // Zero or negative cells create nothing; lane 0 goes to x -1.65, lane 2 to 1.65, lane
            // 1 stays at 0.
            if (n > 0) {
                GameObject itemSlot = new GameObject("slot");
                ItemSlot slot = itemSlot.AddComponent<ItemSlot>();
                itemSlot.transform.SetParent(transform);
                Vector3 pos = Vector3.zero;
                if (i == 0) {
                    pos.x = -1.65f;
                }

                if (i == 2) {
                    pos.x = 1.65f;
                }

                pos.z = zIndex;
                itemSlot.transform.localPosition = pos;
                // An id with no loaded prefab leaves an empty slot.
                GameObject prefab = GetRes(n);
                if (prefab) {
                    slot.ImportItem(prefab);
                }
            }
        }
    }

    [InspectorButton("构建样式")]
    public void BuildPattern() {
        ClearAll();
        InitRes();
        for (int i = 0; i < data.Count; i++) {
            int[] items = {data[i].x, data[i].y, data[i].z};
            CreateItems(items, i);
        }
    }

    [InspectorButton("清除样式")]
    public void ClearAll() {
        this.transform.DestroyAllChildrenImmediate();
    }

    [InspectorButton("导入数据")]
    private void ImportData() {
        data.Clear();
        // Each non-empty line needs at least three tab-separated columns; a column that fails to
        // parse becomes 0, so "1\tx\t5" gives (1, 0, 5).
        string[] lines = rawData.Split('\n');
        for (int i = 0; i < lines.Length; i++) {
            string line = lines[i].Trim(' ', '\r');

            if (!string.IsNullOrEmpty(line)) {
                string[] items = line.Split('\t');
                int x = 0;
                int y = 0;
                int z = 0;
                int.TryParse(items[0], out x);
                int.TryParse(items[1], out y);
                int.TryParse(items[2], out z);
                data.Add(new Vector3Int(x, y, z));
            }
        }
    }
}
