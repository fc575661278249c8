// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.DeviceMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic.DeviceMgmt
{
    public interface IDeviceManager
    {
        DeviceVO GetDevice(Guid id);

        List<DeviceDetails> GetAllDevices(bool includeGroups);

        List<DeviceDetails> GetDevices(QueryFilterDeviceVO filter, bool includeGroups);

        int AllDevicesCount();

        void DeleteDevices(List<Guid> deviceIds);

        CredentialsSetRequestVO GetDeviceCredential(Guid id);

        void SetDeviceCredential(Guid id, LSCredential credential);

        void CopyAndPasteCredentials(Guid sourceDeviceId, List<Guid> deviceIds);

        void SetDeviceTlsEnforcement(bool enforce, List<Guid> deviceIds);

        void SetDeviceToUnassessed(List<Guid> deviceIds);

        void SetDeviceToNotNew(List<Guid> deviceIds);

        List<DeviceExportDetails> GetDevicesExportData(List<Guid> deviceIds);
    }
}
