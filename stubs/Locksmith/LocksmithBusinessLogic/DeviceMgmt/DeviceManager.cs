// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.DeviceMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;

namespace LocksmithBusinessLogic.DeviceMgmt
{
    public class DeviceManager : IDeviceManager
    {
        public DeviceVO GetDevice(Guid id)
        {
            throw new NotImplementedException();
        }

        public List<DeviceDetails> GetAllDevices(bool includeGroups)
        {
            throw new NotImplementedException();
        }

        public List<DeviceDetails> GetDevices(QueryFilterDeviceVO filter, bool includeGroups)
        {
            throw new NotImplementedException();
        }

        public int AllDevicesCount()
        {
            throw new NotImplementedException();
        }

        public void DeleteDevices(List<Guid> deviceIds)
        {
            throw new NotImplementedException();
        }

        public CredentialsSetRequestVO GetDeviceCredential(Guid id)
        {
            throw new NotImplementedException();
        }

        public void SetDeviceCredential(Guid id, LSCredential credential)
        {
            throw new NotImplementedException();
        }

        public void CopyAndPasteCredentials(Guid sourceDeviceId, List<Guid> deviceIds)
        {
            throw new NotImplementedException();
        }

        public void SetDeviceTlsEnforcement(bool enforce, List<Guid> deviceIds)
        {
            throw new NotImplementedException();
        }

        public void SetDeviceToUnassessed(List<Guid> deviceIds)
        {
            throw new NotImplementedException();
        }

        public void SetDeviceToNotNew(List<Guid> deviceIds)
        {
            throw new NotImplementedException();
        }

        public List<DeviceExportDetails> GetDevicesExportData(List<Guid> deviceIds)
        {
            throw new NotImplementedException();
        }
    }
}
