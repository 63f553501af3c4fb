#!/usr/bin/env python3
"""Stand-in for the online shop (mini shop) API that the back-office pages post to (site Web.config WxdApiDomain):
the branch, class and item on-shelf/off-shelf synchronisation (POST {WxdApiDomain}/OperAtion/K?operation=...).
It forwards nothing: it records every request it accepts so a run can be read, and answers each POST with
{"code": "1", "message": ""} (the callers' success code) when the body is JSON, else HTTP 400.

  POST <any path>  -> {"code":"1","message":""}; the request is appended to the log (JSON: time, path, query, body)
  GET  <any path>  -> JSON list of the recorded requests, oldest first.

Settings (environment): ONLINESHOP_PORT (8094), ONLINESHOP_LOG (sent.log beside this file).
"""
import json
import os
import threading
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse

HERE = os.path.dirname(os.path.abspath(__file__))
PORT = int(os.environ.get("ONLINESHOP_PORT", "8094"))
LOG = os.environ.get("ONLINESHOP_LOG", os.path.join(HERE, "sent.log"))
LOCK = threading.Lock()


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
        url = urlparse(self.path)
        try:
            body = json.loads(raw.decode("utf-8-sig"))
        except ValueError as ex:
            self.reply(400, {"code": "0", "message": str(ex)})
            return
        with LOCK, open(LOG, "a", encoding="utf-8") as f:
            f.write(json.dumps({"time": datetime.now().strftime("%Y-%m-%d %H:%M:%S"), "path": url.path, "query": url.query,
                                "body": body}, ensure_ascii=False) + "\n")
        self.reply(200, {"code": "1", "message": ""})

    def do_GET(self):
        with LOCK:
            lines = open(LOG, encoding="utf-8").read().splitlines() if os.path.exists(LOG) else []
        self.reply(200, [json.loads(line) for line in lines if line.strip()])

    def log_message(self, fmt, *args):
        print("%s %s" % (self.log_date_time_string(), fmt % args), flush=True)


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", PORT), Handler)
    print("Online shop stand-in on 127.0.0.1:%d, recording to %s" % (PORT, LOG), flush=True)
    server.serve_forever()
