using System.Web;
using System.Web.Http;
using Newtonsoft.Json.Serialization;

namespace FsWeb
{
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(Register);
        }

        public static void Register(HttpConfiguration config)
        {
            config.Routes.MapHttpRoute("PackingApi", "api/{controller}/{rad}/{steps}");
            // Circle and Sphere are [Serializable]: write their properties by name, not their backing fields, and only as JSON.
            ((DefaultContractResolver)config.Formatters.JsonFormatter.SerializerSettings.ContractResolver).IgnoreSerializableAttribute = true;
            config.Formatters.Remove(config.Formatters.XmlFormatter);
        }
    }
}
