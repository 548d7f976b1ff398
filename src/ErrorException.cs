/*
 * Lets an error code and message be thrown as an exception. It can be built from an ErrorRequest,
 * from the two values directly, or from JSON with the keys "code" and "error".
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class ErrorException : Exception
{
    public int code;
    public string error;

    public ErrorException()
    {
    }

    public ErrorException(ErrorRequest errorObj)
    {
        // Copies the two values, so later changes to errorObj don't reach the exception; a null
        // errorObj throws NullReferenceException.
        this.code = errorObj.code;
        this.error = errorObj.error;
    }

    public ErrorException(int code, string error)
    {
        this.code = code;
        this.error = error;
    }

    public new static ErrorException Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return ErrorException.DeserializeJson(jsonObject);
    }

    public new static ErrorException DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        ErrorException result = new ErrorException
        {
            code = (int)source.GetLong("code"),
            error = source.GetString("error")
        };
        return result;
    }

    public override string ToString()
    {
        // Replaces Exception's default text, so printing the exception shows only the code and
        // message.
        return string.Format("Code: {0}, Error: {1}", this.code, this.error);
    }
}
