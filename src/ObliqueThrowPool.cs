/*
 * Throws coins from a single scene-wide instance reached through ProxyFace. AddCoin spawns up to
 * four coins, and each coin reports back through CollectItem when its flight ends. pool_list
 * counts the coins still in flight, one entry per coin, and when the last entry is removed the
 * handler from BindEndEvent runs 0.3 s later.
 */
using System.Collections.Generic;
using UnityEngine;
using AsyncThread;
using System;

//斜抛池子 (扔硬币池子)

public class ObliqueThrowPool : MonoBehaviour
{
    public static ObliqueThrowPool ProxyFace { get; private set; }
    List<GameObject> pool_list;

    public Queue<int> wait_clip = new Queue<int>();
    private void Awake()
    {
        ProxyFace = this; 
    }

    private void Start()
    {
        pool_list = new List<GameObject>(); 
    }

    Action end;
    public void BindEndEvent(Action sender) {
        end = sender;
    }

    public void AddCoin(int _count) {
        int count = _count;
        if (_count>4)
        {
            count = 4;
        }
        for (int i = 0; i < count; i++)
        {
            pool_list.Add(CreateCoin(i));
            int index = i;
            GameObject coinPrefab = pool_list[index];
            // Spawns are staggered by i*11*0.02 s, so four coins appear at 0, 0.22, 0.44 and 0.66
            // s, each at the collector's start point.
            AsyncEvent._instance.Create(() => {
                GameObject coin = GameObject.Instantiate(coinPrefab);
                coin.name = "coin_" + index;
                coin.transform.position = GameObject.FindObjectOfType<GoldCollectAnimation>().coin_start_position;
            }, ((i*11))*0.02f);
        }

        Debug.Log("当前pool池有: " + pool_list.Count);
    }

    public void CollectItem(GameObject g) {
        // Removes one entry per arrival regardless of which coin arrived, since entries are only
        // counted.
        pool_list.RemoveAt(0);
        Debug.Log(pool_list.Count);
        if (pool_list.Count == 0&&end!=null)
        {
            AsyncEvent._instance.Create(() =>
                {
                    end();
                }, 0.3f);
        }
    }

    GameObject CreateCoin(int id) {
        GameObject coinPrefab= Resources.Load<GameObject>("Prefabs/HappyTown/coin");
        coinPrefab.name = "coin_" + id;
        return coinPrefab;
    }

    private void OnDestroy()
    {
        ProxyFace = null;
    }
}
