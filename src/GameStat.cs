using System;
using System.Reflection;
using Boomlagoon.JSON;

/// <summary>
/// Base of the statistic events. SerializeJson writes "_t", the class name that reporters use as
/// the event's name, and then every public field of the event; null fields are left out.
/// </summary>
public class GameStat
{
	public JsonObject SerializeJson()
	{
		var o = new JsonObject();
		o.Add("_t", GetType().Name);
		foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object value = field.GetValue(this);
			if (value == null)
			{
				continue;
			}
			if (value is bool)
			{
				o.Add(field.Name, (bool)value);
			}
			else if (value is int || value is long)
			{
				o.Add(field.Name, Convert.ToInt64(value));
			}
			else if (value is float || value is double)
			{
				o.Add(field.Name, Convert.ToDouble(value));
			}
			else
			{
				o.Add(field.Name, value.ToString());
			}
		}
		return o;
	}

	/// <summary>
	/// Queues the event; StatisticCollector sends the queue when it is due.
	/// </summary>
	protected static void Report(GameStat stat)
	{
		StatisticCollector.Add(stat);
		StatisticCollector.Apply();
	}
}
