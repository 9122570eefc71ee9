-- Sample database for the SQL Server stand-in: loaded into SQLite as the database SALES.
create table Customers (CustomerID integer primary key, Name text, Country text, Balance decimal(10,2), Since datetime);
create table Orders (OrderID integer primary key, CustomerID integer, OrderDate datetime, Amount decimal(10,2), Weight real);

insert into Customers values (1, 'Alfreds', 'Germany', 1250.50, '2019-03-01');
insert into Customers values (2, 'Bottom-Dollar', 'Canada', 310.00, '2020-07-15');
insert into Customers values (3, 'Chop-suey', 'Switzerland', -42.75, '2021-01-20');
insert into Customers values (4, 'Drachenblut', 'Germany', 980.10, '2022-11-05');

insert into Orders values (10, 1, '2024-01-15 10:30:00', 99.90, 2.5);
insert into Orders values (11, 1, '2024-02-01 08:00:00', 15.00, 0.4);
insert into Orders values (12, 2, '2024-02-11 16:45:00', 420.00, 12.0);
insert into Orders values (13, 4, '2024-03-03 09:15:00', 75.25, 1.1);
