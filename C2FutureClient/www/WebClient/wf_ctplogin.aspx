<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8">
<meta http-equiv="X-UA-Compatible" content="IE=edge">
<title>登录</title>
<link rel="stylesheet" href="client.css">
<script src="common.js"></script>
</head>
<body>
<table>
  <tr><th>资金账号</th><td><input id="user_id"></td><th>密码</th><td><input id="user_pw" type="password"></td></tr>
  <tr><th>期货公司</th><td><input id="broker_name"></td><th>经纪商代码</th><td><input id="broker_id"></td></tr>
  <tr><th>交易地址</th><td><input id="td_addr"></td><th>行情地址</th><td><input id="md_addr"></td></tr>
</table>
<button id="btOK" type="button">登录</button>
<div id="msg"></div>
<table id="tBroker">
  <thead><tr><th>期货公司</th><th>经纪商代码</th><th>交易地址</th><th>行情地址</th></tr></thead>
  <tbody></tbody>
</table>
<script>
function initBrokerList(rowsHtml) {
    setHtml('#tBroker tbody', rowsHtml);
}

fillBrokerOnClick('tBroker', '');
</script>
</body>
</html>
