namespace ScreenRecordCom.MsSqlDbService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MsSqlDbService.IMsSqlDbService")]
    public interface IMsSqlDbService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMsSqlDbService/Test", ReplyAction="http://tempuri.org/IMsSqlDbService/TestResponse")]
        string Test();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMsSqlDbService/DbQuery", ReplyAction="http://tempuri.org/IMsSqlDbService/DbQueryResponse")]
        ScreenRecordCom.MsSqlDbService.DataResponse DbQuery(ScreenRecordCom.MsSqlDbService.DataRequest req);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMsSqlDbService/DbMultiQuery", ReplyAction="http://tempuri.org/IMsSqlDbService/DbMultiQueryResponse")]
        ScreenRecordCom.MsSqlDbService.DataResponse DbMultiQuery(ScreenRecordCom.MsSqlDbService.DataMultiRequest req);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EnumDataRequestType", Namespace="http://schemas.datacontract.org/2004/07/DataService.MsSqlDbService.Data")]
    public enum EnumDataRequestType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SqlStatement = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PorcStatement = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MultiPorcStatement = 2,
    }
}
