using UnityEngine;
using UnityEngine.UI;
using System;


/// <summary>
/// 任务列表单个任务项
/// </summary>
public class TaskItemUI : MonoBehaviour
{
    TaskInfo taskInfo;

    bool startTask;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs until a task has been assigned.
        if (taskInfo == null)
            return;
        if (!startTask)
        {
            DateTime tim = DateTime.Now;
        }
            
        
        
    }
    public void SetTaskInfo(TaskInfo tInfo)
    {
        taskInfo = tInfo;
    }

    public void OnTaskStart()
    {
        
    }

    public void OnTaskFinished()
    {
        
    }
}
