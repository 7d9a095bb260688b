using System.Web.Http;

namespace LSCVSReport
{
    public static class WebApiConfig
    {
        /// <summary>
        /// The controllers declare their own routes (RoutePrefix and Route attributes).
        /// </summary>
        public static void Register(HttpConfiguration config)
        {
            config.MapHttpAttributeRoutes();
        }
    }
}
