/*
 * A request that reports a scheduled task's outcome to the task/updateStatus endpoint. It carries
 * the task id and a data string, serialized to a JSON object tagged "ScheduledTaskStatusRequest".
 */
using Boomlagoon.JSON;

public class ScheduledTaskStatusRequest : AbstractRequest
{
    public long   taskId;
    public string data;

    /// <summary>
    /// This constructor has no access modifier and is therefore private, so outside code builds
    /// requests through CreateRequest.
    /// </summary>
    ScheduledTaskStatusRequest(long taskId, string data)
    {
        this.taskId = taskId;
        this.data = data;
    }

    public ScheduledTaskStatusRequest() { }

    public override string url { get { return "task/updateStatus"; } }

    public static AbstractRequest CreateRequest(long taskId, string data)
    {
        // Without a current auth, no request is built and null is returned.
        if (Auth.currentAuth == null)
        {
            return null;
        }

        return Server.WrapRequest(new ScheduledTaskStatusRequest(taskId, data));
    }

    public static ScheduledTaskStatusRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static ScheduledTaskStatusRequest DeserializeJson(JsonObject source)
    {
        if (source == null) return null;

        ScheduledTaskStatusRequest _instance = new ScheduledTaskStatusRequest();
        _instance.taskId = source.GetLong("taskId");
        _instance.data = source.GetString("data");
        return _instance;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject obj = new JsonObject();
        
        obj.Add("_t", "ScheduledTaskStatusRequest");
        
        // A zero taskId and null data are left out of the JSON.
        if (taskId != 0)
        {
            obj.Add("taskId", taskId);
        }
        
        if (data != null)
        {
            obj.Add("data", data);
        }
        
        return obj;
    }

    
}
