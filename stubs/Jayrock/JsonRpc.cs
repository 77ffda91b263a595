// Stand-in for Jayrock's JSON-RPC service: a handler that reads {"id":..,"method":..,"params":[..]} from the
// POST body, calls the [JsonRpcMethod] method of that name and writes {"id":..,"result":..} or
// {"id":..,"error":{"message":..}}. JSON through Newtonsoft.Json.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jayrock.JsonRpc
{
    [AttributeUsage(AttributeTargets.Method)]
    public class JsonRpcMethodAttribute : Attribute
    {
        public JsonRpcMethodAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class JsonRpcException : Exception
    {
        public JsonRpcException(string message) : base(message)
        {
        }
    }
}

namespace Jayrock.JsonRpc.Web
{
    public abstract class JsonRpcHandler : IHttpHandler
    {
        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            var response = new JObject();
            try
            {
                JObject request = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
                response["id"] = request["id"];
                string name = (string)request["method"];
                MethodInfo method = GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttributes<JsonRpcMethodAttribute>().Any(a => a.Name == name));
                if (method == null) throw new JsonRpcException("No such method: " + name);
                // This stub reads only positional params arrays; Jayrock also accepts params given
                // by name as an object.
                JArray args = request["params"] as JArray ?? new JArray();
                object[] values = method.GetParameters().Select((p, i) => args[i].ToObject(p.ParameterType)).ToArray();
                object result = method.Invoke(this, values);
                response["result"] = result == null ? JValue.CreateNull() : JToken.FromObject(result);
            }
            catch (Exception e)
            {
                Exception error = e is TargetInvocationException ? e.InnerException : e;
                response["error"] = new JObject { ["message"] = error.Message };
            }
            context.Response.ContentType = "application/json";
            context.Response.Write(response.ToString(Formatting.None));
        }
    }
}
