/*
 * Logs a marker and adds one gold to the game manager's total each time Test is called.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    public void Test()
    {
        Debug.Log("****************请求测试*****************");
        GameManager.Instance.TotalGold++;
    }
}
