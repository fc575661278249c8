// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.LocksmithService), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusinessObjects;
using LocksmithBusinessLogic.LicenseMgmt;
using LocksmithBusinessLogic.SystemMgmt;
using LocksmithCore;

namespace LocksmithBusinessLogic.LocksmithService
{
    /// <summary>
    /// Contract of the Locksmith service at net.tcp://localhost:8003/LocksmithService/. Callers send
    /// the message headers "AccessToken" (the user name, encrypted with DataProtection and
    /// DataKeys) and, for UpdateInstantOnSettings, "ClientId".
    /// </summary>
    [ServiceContract]
    public interface ILocksmithService
    {
        [OperationContract]
        [FaultContract(typeof(FaultPermissionDenied))]
        [FaultContract(typeof(FaultInvalidArgument))]
        void DeleteTasks(List<Guid> taskIds);

        [OperationContract]
        [FaultContract(typeof(FaultPermissionDenied))]
        LicenseDetails GetLicenseDetails();

        [OperationContract]
        [FaultContract(typeof(FaultPermissionDenied))]
        [FaultContract(typeof(FaultInvalidArgument))]
        bool AddLicense(LicenseFileData licenseFileData);

        [OperationContract]
        [FaultContract(typeof(FaultPermissionDenied))]
        [FaultContract(typeof(FaultInvalidArgument))]
        AssignLicenseResultsVO AssignLicenses(List<Guid> deviceIds);

        [OperationContract]
        [FaultContract(typeof(FaultPermissionDenied))]
        [FaultContract(typeof(FaultNotFound))]
        bool DeallocateLicensesFromUnsupportedDevices(Guid groupId);

        [OperationContract]
        [FaultContract(typeof(FaultPermissionDenied))]
        [FaultContract(typeof(FaultInvalidArgument))]
        [FaultContract(typeof(FaultNotFound))]
        void UpdateInstantOnSettings(Guid id, InstantOnSettings settings);
    }
}
