#!/usr/bin/env python3
"""Stand-in for the SMS gateway (the HTTP interface the member-notice sender 006 posts its texts to,
App.cfg MessageAgent/messageSend). It sends nothing: it records every message it accepts so a run can be read.

  POST <any path>, JSON {"userId","userPwd","linkID","mobile","content"}
      -> {"code":"0","message":"ok"} and one line appended to the log (JSON: time, path, userId, mobile, content);
         a body that is not JSON or lacks mobile/content -> {"code":"1","message":<reason>}, nothing recorded.
  GET  <any path>[?mobile=<number>]
      -> JSON list of the recorded messages (all, or those to that number), oldest first.

Settings (environment): SMSGATEWAY_PORT (8091), SMSGATEWAY_LOG (sent.log beside this file).
"""
import json
import os
import threading
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

HERE = os.path.dirname(os.path.abspath(__file__))
PORT = int(os.environ.get("SMSGATEWAY_PORT", "8091"))
LOG = os.environ.get("SMSGATEWAY_LOG", os.path.join(HERE, "sent.log"))
LOCK = threading.Lock()


def read_log():
    if not os.path.exists(LOG):
        return []
    with LOCK, open(LOG, encoding="utf-8") as f:
        return [json.loads(line) for line in f if line.strip()]


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body):
        data = json.dumps(body, ensure_ascii=False).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        raw = self.rfile.read(length) if length > 0 else b""
        try:
            req = json.loads(raw.decode("utf-8-sig"))
            if not isinstance(req, dict):
                raise ValueError("body is not a JSON object")
        except ValueError as ex:
            self.reply(200, {"code": "1", "message": "bad request: %s" % ex})
            return
        mobile = str(req.get("mobile") or "").strip()
        content = str(req.get("content") or "")
        if not mobile or not content:
            self.reply(200, {"code": "1", "message": "mobile and content are required"})
            return
        entry = {"time": datetime.now().strftime("%Y-%m-%d %H:%M:%S"), "path": urlparse(self.path).path,
                 "userId": str(req.get("userId") or ""), "mobile": mobile, "content": content}
        with LOCK, open(LOG, "a", encoding="utf-8") as f:
            f.write(json.dumps(entry, ensure_ascii=False) + "\n")
        self.reply(200, {"code": "0", "message": "ok"})

    def do_GET(self):
        mobile = parse_qs(urlparse(self.path).query).get("mobile", [None])[0]
        sent = [e for e in read_log() if mobile is None or e.get("mobile") == mobile]
        self.reply(200, sent)

    def log_message(self, fmt, *args):
        print("%s %s" % (self.log_date_time_string(), fmt % args), flush=True)


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", PORT), Handler)
    print("SMS gateway stand-in on 127.0.0.1:%d, recording to %s" % (PORT, LOG), flush=True)
    server.serve_forever()
