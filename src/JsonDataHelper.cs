using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Parsed reply envelope {err_code, err_msg, data}. A failed request gives Code -1 and the no
/// network message; a reply that is not JSON gives Code -2.
/// </summary>
public class ApiModelInfo<T>
{
    public int Code;
    public string ErrMsg;
    public T Data;
}

public class ApiModelListInfo<T> : ApiModelInfo<IList<T>>
{
}

public class ApiIntValueInfo : ApiModelInfo<int>
{
}

public class ApiBoolValueInfo : ApiModelInfo<bool>
{
}

/// <summary>
/// Turns the (isOk, text) result of a NetworkService call into a typed reply.
/// </summary>
public class JsonDataHelper
{
    /// <summary>
    /// Fills Code and ErrMsg and returns the whole reply, or null when there is none.
    /// </summary>
    private JsonData ReadEnvelope<T>(bool isOk, string text, ApiModelInfo<T> model)
    {
        if (!isOk)
        {
            model.Code = -1;
            model.ErrMsg = AppConst.NoNetworkAlertMsg;
            return null;
        }
        JsonData json;
        try
        {
            json = JsonMapper.ToObject(text);
        }
        catch (Exception)
        {
            json = null;
        }
        if (json == null || !json.IsObject)
        {
            model.Code = -2;
            model.ErrMsg = "数据解析失败";
            return null;
        }
        model.Code = JsonDataConverter.GetInt(json, "err_code", -1);
        model.ErrMsg = JsonDataConverter.GetString(json, "err_msg");
        return json;
    }

    private static JsonData Data(JsonData json)
    {
        return json != null && json.ContainsKey("data") ? json["data"] : null;
    }

    public ApiModelInfo<T> GetModel<T>(bool isOk, string text) where T : IApiModel, new()
    {
        ApiModelInfo<T> model = new ApiModelInfo<T>();
        JsonData data = Data(ReadEnvelope(isOk, text, model));
        if (data != null && data.IsObject)
        {
            T item = new T();
            item.JsonMap(data);
            model.Data = item;
        }
        return model;
    }

    public ApiModelListInfo<T> GetModelList<T>(bool isOk, string text) where T : IApiModel, new()
    {
        ApiModelListInfo<T> model = new ApiModelListInfo<T>();
        JsonData data = Data(ReadEnvelope(isOk, text, model));
        if (data != null && data.IsArray)
        {
            List<T> list = new List<T>();
            for (int i = 0; i < data.Count; i++)
            {
                T item = new T();
                item.JsonMap(data[i]);
                list.Add(item);
            }
            model.Data = list;
        }
        return model;
    }

    public ApiIntValueInfo GetIntValue(bool isOk, string text)
    {
        ApiIntValueInfo model = new ApiIntValueInfo();
        model.Data = JsonDataConverter.GetInt(ReadEnvelope(isOk, text, model), "data", 0);
        return model;
    }

    public ApiBoolValueInfo GetBoolValue(bool isOk, string text)
    {
        ApiBoolValueInfo model = new ApiBoolValueInfo();
        model.Data = JsonDataConverter.GetBool(ReadEnvelope(isOk, text, model), "data", false);
        return model;
    }
}
