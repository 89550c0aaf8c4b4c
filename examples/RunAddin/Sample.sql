/*region Addresses in Bothell*/
select a.AddressID, a.City from Person.Address a inner join Person.StateProvince s on a.StateProvinceID = s.StateProvinceID where s.CountryRegionCode = 'US' and a.City = 'Bothell'
/*endregion*/
