namespace ScreenRecordCom.FileService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="FileService.FileService")]
    public interface FileService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/FileService/Test", ReplyAction="http://tempuri.org/FileService/TestResponse")]
        string Test();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/FileService/FileUpload", ReplyAction="http://tempuri.org/FileService/FileUploadResponse")]
        ScreenRecordCom.FileService.FileResponse FileUpload(string solutionName, string tenantName, byte[] fileStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/FileService/FileExist", ReplyAction="http://tempuri.org/FileService/FileExistResponse")]
        ScreenRecordCom.FileService.FileResponse FileExist(string filePath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/FileService/FileDownload", ReplyAction="http://tempuri.org/FileService/FileDownloadResponse")]
        byte[] FileDownload(string fPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/FileService/CreateScreenDirectory", ReplyAction="http://tempuri.org/FileService/CreateScreenDirectoryResponse")]
        bool CreateScreenDirectory(string tenant, string curdate, string agentDn);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/FileService/ScreenFileUpload", ReplyAction="http://tempuri.org/FileService/ScreenFileUploadResponse")]
        bool ScreenFileUpload(string tenant, string curdate, string agentDn, string screenFile, byte[] fileData, int length, bool bCreate);
    }
}
