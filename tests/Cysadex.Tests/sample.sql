-- Sample tables for the tests, created anew in the database stand-in before the database tests run.
DROP VIEW IF EXISTS sample_customer_view;
DROP TABLE IF EXISTS sample_line_note, "sample.line", sample_order, sample_customer;
CREATE TABLE sample_customer (
  id int GENERATED ALWAYS AS IDENTITY PRIMARY KEY,
  name varchar(50) NOT NULL,
  "CreatedBy" varchar(20), "CreatedOn" timestamp, "ModifiedBy" varchar(20), "ModifiedOn" timestamp,
  "VersionNumber" int);
CREATE TABLE sample_order (
  id serial PRIMARY KEY,
  customer_id int NOT NULL REFERENCES sample_customer (id),
  amount numeric(10, 2));
CREATE TABLE "sample.line" (order_id int, line_no int, PRIMARY KEY (order_id, line_no));
CREATE TABLE sample_line_note (order_id int, line_no int, FOREIGN KEY (order_id, line_no) REFERENCES "sample.line");
CREATE VIEW sample_customer_view AS SELECT id, name FROM sample_customer;
COMMENT ON TABLE sample_customer IS '客户--客户信息';
COMMENT ON COLUMN sample_customer.name IS '名称--客户名称';
COMMENT ON TABLE sample_order IS '订单';
INSERT INTO sample_customer (name) VALUES ('张三');
INSERT INTO sample_order (customer_id, amount) VALUES (1, 99.50);
