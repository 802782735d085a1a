/*
 * Stand-in for FileWebServer, the HTTP upload server that FileUploadThread.HttpUpload calls, which can't
 * be had here. A WCF service on Mono's ServiceHost with BasicHttpBinding at
 * http://HOST:PORT/FileWebServer/IFileService.svc, holding only the two operations the control calls and
 * writing the uploaded files under ROOT/tenant/SCREEN/curdate/agentDn.
 * Usage: mono FileWebServer.exe HOST:PORT ROOT   (runs until it is killed)
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;

namespace FileWebServer
{
    [ServiceContract(Name = "FileService", Namespace = "http://tempuri.org/")]
    public interface IFileService
    {
        [OperationContract]
        bool CreateScreenDirectory(string tenant, string curdate, string agentDn);

        [OperationContract]
        bool ScreenFileUpload(string tenant, string curdate, string agentDn, string screenFile, byte[] fileData, int length, bool bCreate);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class FileService : IFileService
    {
        private readonly string m_Root;

        public FileService(string root)
        {
            m_Root = root;
        }

        private string ScreenDirectory(string tenant, string curdate, string agentDn)
        {
            return Path.Combine(m_Root, tenant, "SCREEN", curdate, agentDn);
        }

        public bool CreateScreenDirectory(string tenant, string curdate, string agentDn)
        {
            try
            {
                Directory.CreateDirectory(ScreenDirectory(tenant, curdate, agentDn));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool ScreenFileUpload(string tenant, string curdate, string agentDn, string screenFile, byte[] fileData, int length, bool bCreate)
        {
            try
            {
                string path = Path.Combine(ScreenDirectory(tenant, curdate, agentDn), screenFile);
                using (FileStream stream = new FileStream(path, bCreate ? FileMode.Create : FileMode.Append, FileAccess.Write))
                {
                    stream.Write(fileData, 0, length);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: FileWebServer HOST:PORT ROOT");
                return 1;
            }

            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;

            ServiceHost host = new ServiceHost(new FileService(args[1]));
            host.AddServiceEndpoint(typeof(IFileService), binding, string.Format("http://{0}/FileWebServer/IFileService.svc", args[0]));
            host.Open();
            Console.WriteLine("FileWebServer on http://{0}/FileWebServer/IFileService.svc, root {1}", args[0], args[1]);

            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
