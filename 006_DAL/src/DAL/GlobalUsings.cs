// 数据访问层按产品连接数据库时使用的接口（DBUtility）和实现（DBHelper），全项目可见。
global using DBUtility;
global using DBHelper;
