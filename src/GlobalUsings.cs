// Status is named by FenteVex_Data.Entity and Utility both; the services mean Utility's.
global using Status = Utility.Status;
